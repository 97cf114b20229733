// Replacement of the maker's utility library (com.beltelor.TLPLib): tuples.
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public struct Tpl<P1, P2> : IEquatable<Tpl<P1, P2>> {
    public readonly P1 _1;
    public readonly P2 _2;

    public Tpl(P1 p1, P2 p2) { _1 = p1; _2 = p2; }

    public R ua<R>(Fn<P1, P2, R> f) => f(_1, _2);
    public void ua(Act<P1, P2> f) => f(_1, _2);

    public bool Equals(Tpl<P1, P2> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) && EqualityComparer<P2>.Default.Equals(_2, other._2);
    public override bool Equals(object obj) => obj is Tpl<P1, P2> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2);
    public override string ToString() => $"({_1}, {_2})";
  }

  public struct Tpl<P1, P2, P3> : IEquatable<Tpl<P1, P2, P3>> {
    public readonly P1 _1;
    public readonly P2 _2;
    public readonly P3 _3;

    public Tpl(P1 p1, P2 p2, P3 p3) { _1 = p1; _2 = p2; _3 = p3; }

    public R ua<R>(Fn<P1, P2, P3, R> f) => f(_1, _2, _3);

    public bool Equals(Tpl<P1, P2, P3> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) && EqualityComparer<P2>.Default.Equals(_2, other._2)
      && EqualityComparer<P3>.Default.Equals(_3, other._3);
    public override bool Equals(object obj) => obj is Tpl<P1, P2, P3> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3);
    public override string ToString() => $"({_1}, {_2}, {_3})";
  }

  public struct Tpl<P1, P2, P3, P4> : IEquatable<Tpl<P1, P2, P3, P4>> {
    public readonly P1 _1;
    public readonly P2 _2;
    public readonly P3 _3;
    public readonly P4 _4;

    public Tpl(P1 p1, P2 p2, P3 p3, P4 p4) { _1 = p1; _2 = p2; _3 = p3; _4 = p4; }

    public bool Equals(Tpl<P1, P2, P3, P4> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) && EqualityComparer<P2>.Default.Equals(_2, other._2)
      && EqualityComparer<P3>.Default.Equals(_3, other._3) && EqualityComparer<P4>.Default.Equals(_4, other._4);
    public override bool Equals(object obj) => obj is Tpl<P1, P2, P3, P4> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3, _4);
    public override string ToString() => $"({_1}, {_2}, {_3}, {_4})";
  }
}
