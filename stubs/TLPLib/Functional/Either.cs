// Replacement of the maker's utility library (com.beltelor.TLPLib): a value of one of two types,
// left (usually an error) or right.
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public struct Either<A, B> : IEquatable<Either<A, B>> {
    readonly A _left;
    readonly B _right;
    public readonly bool isRight;

    public Either(A left) {
      _left = left;
      _right = default;
      isRight = false;
    }

    public Either(B right) {
      _left = default;
      _right = right;
      isRight = true;
    }

    public static Either<A, B> Left(A a) => new Either<A, B>(a);
    public static Either<A, B> Right(B b) => new Either<A, B>(b);

    public bool isLeft => !isRight;
    public Option<A> leftValue => isRight ? Option<A>.None : new Option<A>(_left);
    public Option<B> rightValue => isRight ? new Option<B>(_right) : Option<B>.None;
    public A leftOrThrow => isRight ? throw new InvalidOperationException($"{this} is not left") : _left;

    public Either<C, B> mapLeft<C>(Fn<A, C> f) =>
      isRight ? new Either<C, B>(_right) : new Either<C, B>(f(_left));
    public Either<A, C> mapRight<C>(Fn<B, C> f) =>
      isRight ? new Either<A, C>(f(_right)) : new Either<A, C>(_left);
    public Either<C, D> map<C, D>(Fn<A, C> onLeft, Fn<B, D> onRight) =>
      isRight ? new Either<C, D>(onRight(_right)) : new Either<C, D>(onLeft(_left));
    public Either<A, C> flatMapRight<C>(Fn<B, Either<A, C>> f) =>
      isRight ? f(_right) : new Either<A, C>(_left);

    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isRight ? onRight(_right) : onLeft(_left);

    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isRight) onRight(_right); else onLeft(_left);
    }

    public Try<B> toTry(Fn<A, Exception> onLeft) => isRight ? new Try<B>(_right) : new Try<B>(onLeft(_left));

    public bool Equals(Either<A, B> other) =>
      isRight == other.isRight && (isRight
        ? EqualityComparer<B>.Default.Equals(_right, other._right)
        : EqualityComparer<A>.Default.Equals(_left, other._left));
    public override bool Equals(object obj) => obj is Either<A, B> e && Equals(e);
    public override int GetHashCode() => isRight
      ? EqualityComparer<B>.Default.GetHashCode(_right)
      : EqualityComparer<A>.Default.GetHashCode(_left);

    public override string ToString() => isRight ? $"Right({_right})" : $"Left({_left})";
  }

  public static class EitherExts {
    /// <summary>voidFold with both types written out.</summary>
    public static void voidFold<A, B>(this Either<A, B> either, Act<A> onLeft, Act<B> onRight) =>
      either.voidFold(onLeft, onRight);
  }
}
