// Replacement of the maker's utility library (com.beltelor.TLPLib): the value of a computation or
// the exception it threw.
using System;

namespace com.beltelor.TLPLib.Functional {
  public struct Try<A> {
    readonly A _value;
    readonly Exception _exception;

    public Try(A value) {
      _value = value;
      _exception = null;
    }

    public Try(Exception exception) {
      _value = default;
      _exception = exception;
    }

    bool isSuccess => _exception == null;
    public Option<A> value => isSuccess ? new Option<A>(_value) : Option<A>.None;
    public Option<A> toOption => value;
    public Option<Exception> exception => isSuccess ? Option<Exception>.None : new Option<Exception>(_exception);
    public Either<Exception, A> toEither =>
      isSuccess ? new Either<Exception, A>(_value) : new Either<Exception, A>(_exception);

    public Try<B> map<B>(Fn<A, B> f) {
      if (!isSuccess) return new Try<B>(_exception);
      try { return new Try<B>(f(_value)); }
      catch (Exception e) { return new Try<B>(e); }
    }

    public B fold<B>(Fn<A, B> onValue, Fn<Exception, B> onError) =>
      isSuccess ? onValue(_value) : onError(_exception);

    public void voidFold(Act<A> onValue, Act<Exception> onError) {
      if (isSuccess) onValue(_value); else onError(_exception);
    }

    public override string ToString() => isSuccess ? $"Success({_value})" : $"Error({_exception})";
  }
}
