// Replacement of the maker's utility library (com.beltelor.TLPLib): a value computed on first use.
namespace com.beltelor.TLPLib.Functional {
  public interface LazyVal<out A> {
    /// <summary>Computes the value the first time, then gives the same one.</summary>
    A get { get; }
    /// <summary>The value, as a method.</summary>
    A getM();
  }

  public class LazyValImpl<A> : LazyVal<A> {
    readonly Fn<A> compute;
    Option<A> value;

    public LazyValImpl(Fn<A> compute) { this.compute = compute; }

    public A get {
      get {
        if (value.isEmpty) value = F.some(compute());
        return value.get;
      }
    }

    public A getM() => get;
  }
}
