// Replacement of the maker's utility library (com.beltelor.TLPLib), written from the game's calls:
// the function delegates and Unit.
namespace com.beltelor.TLPLib.Functional {
  public delegate R Fn<out R>();
  public delegate R Fn<in A, out R>(A a);
  public delegate R Fn<in A, in B, out R>(A a, B b);
  public delegate R Fn<in A, in B, in C, out R>(A a, B b, C c);
  public delegate void Act<in A>(A a);
  public delegate void Act<in A, in B>(A a, B b);
  public delegate void Act<in A, in B, in C>(A a, B b, C c);

  public struct Unit {
    public override string ToString() => "()";
  }
}
