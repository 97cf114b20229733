// Replacement of the maker's utility library (com.beltelor.TLPLib): a value of one of three types.
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public struct OneOf<A, B, C> {
    public enum Choice : byte { A, B, C }

    public readonly Choice whichOne;
    readonly A a;
    readonly B b;
    readonly C c;

    public OneOf(A a) : this() { this.a = a; whichOne = Choice.A; }
    public OneOf(B b) : this() { this.b = b; whichOne = Choice.B; }
    public OneOf(C c) : this() { this.c = c; whichOne = Choice.C; }

    public static implicit operator OneOf<A, B, C>(A a) => new OneOf<A, B, C>(a);
    public static implicit operator OneOf<A, B, C>(B b) => new OneOf<A, B, C>(b);
    public static implicit operator OneOf<A, B, C>(C c) => new OneOf<A, B, C>(c);

    public object value => whichOne == Choice.A ? a : whichOne == Choice.B ? (object) b : c;

    public override bool Equals(object obj) => obj is OneOf<A, B, C> o && o.whichOne == whichOne && Equals(o.value, value);
    public override int GetHashCode() => EqualityComparer<object>.Default.GetHashCode(value);
    public override string ToString() => $"OneOf.{whichOne}({value})";
  }
}
