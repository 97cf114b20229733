// Replacement of the maker's utility library (com.beltelor.TLPLib): a readable and writable cell.
namespace com.beltelor.TLPLib.Functional {
  public interface Ref<A> {
    A value { get; set; }
  }
}
