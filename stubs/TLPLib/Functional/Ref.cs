// Replacement of the maker's utility library (com.beltelor.TLPLib): a readable and writable cell.
namespace com.beltelor.TLPLib.Functional {
  public interface Ref<A> {
    A value { get; set; }
  }

  public static class Ref {
    class Cell<A> : Ref<A> {
      public A value { get; set; }
    }

    public static Ref<A> a<A>(A value) => new Cell<A> { value = value };
  }
}
