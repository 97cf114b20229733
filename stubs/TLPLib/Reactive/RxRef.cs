// Replacement of the maker's utility library (com.beltelor.TLPLib): reactive values. A subscriber
// gets the current value at once and then every change.
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  public interface IRxVal<out A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A>, Ref<A> {
    new A value { get; set; }
    /// <summary>The same value, read-only.</summary>
    IRxVal<A> asVal { get; }
  }

  public class RxRef<A> : Observable<A>, IRxRef<A> {
    A _value;

    public RxRef(A initial) { _value = initial; }

    public A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public IRxVal<A> asVal => this;

    public override ISubscription subscribe(Act<A> onEvent) {
      var sub = base.subscribe(onEvent);
      onEvent(_value);
      return sub;
    }

    public override string ToString() => $"{nameof(RxRef)}({_value})";
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A initial) => new RxRef<A>(initial);
  }
}
