// Replacement of the maker's utility library (com.beltelor.TLPLib): constructors of the
// functional types.
using System;
using System.Collections.Immutable;

namespace com.beltelor.TLPLib.Functional {
  public static class F {
    public static Unit unit => new Unit();

    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    /// <summary>None for null, else Some.</summary>
    public static Option<A> opt<A>(A a) => a == null ? Option<A>.None : new Option<A>(a);

    public static Either<A, B> left<A, B>(A a) => new Either<A, B>(a);

    public static Try<A> scs<A>(A a) => new Try<A>(a);
    public static Try<A> err<A>(Exception ex) => new Try<A>(ex);

    public static Try<A> doTry<A>(Fn<A> f) {
      try { return new Try<A>(f()); }
      catch (Exception e) { return new Try<A>(e); }
    }

    public static Try<Unit> doTry(Action f) {
      try { f(); return new Try<Unit>(unit); }
      catch (Exception e) { return new Try<Unit>(e); }
    }

    public static A[] arrayFill<A>(int count, Fn<int, A> create) {
      var arr = new A[count];
      for (var i = 0; i < count; i++) arr[i] = create(i);
      return arr;
    }

    public static ImmutableArray<A> iArrayFill<A>(int count, Fn<int, A> create) => ImmutableArray.Create(arrayFill(count, create));

    public static These<A, B> these<A, B>(A a, B b) => new These<A, B>(a, b);
    public static These<A, B> both<A, B>(A a, B b) => new These<A, B>(a, b);
    public static ThisOf<A> thiz<A>(A a) => new ThisOf<A>(a);

    public static LazyValImpl<A> lazy<A>(Fn<A> compute) => new LazyValImpl<A>(compute);

    public static Tpl<P1, P2> t<P1, P2>(P1 p1, P2 p2) => new Tpl<P1, P2>(p1, p2);
    public static Tpl<P1, P2, P3> t<P1, P2, P3>(P1 p1, P2 p2, P3 p3) => new Tpl<P1, P2, P3>(p1, p2, p3);
    public static Tpl<P1, P2, P3, P4> t<P1, P2, P3, P4>(P1 p1, P2 p2, P3 p3, P4 p4) =>
      new Tpl<P1, P2, P3, P4>(p1, p2, p3, p4);
  }
}
