// Replacement of the maker's utility library (com.beltelor.TLPLib): this value, that value, or both.
namespace com.beltelor.TLPLib.Functional {
  public struct These<A, B> {
    public readonly Option<A> thisValue;
    public readonly Option<B> thatValue;

    public These(A a, B b) {
      thisValue = F.some(a);
      thatValue = F.some(b);
    }

    These(Option<A> thisValue, Option<B> thatValue) {
      this.thisValue = thisValue;
      this.thatValue = thatValue;
    }

    public static implicit operator These<A, B>(ThisOf<A> thiz) => new These<A, B>(F.some(thiz.value), F.none<B>());

    public override string ToString() => $"These({thisValue}, {thatValue})";
  }

  /// <summary>Only this value: converts to a These of any other type.</summary>
  public struct ThisOf<A> {
    public readonly A value;
    public ThisOf(A value) { this.value = value; }

    /// <summary>As it is, to be taken as a These.</summary>
    public ThisOf<A> t() => this;
    /// <summary>As a These whose other type is given.</summary>
    public These<A, B> t<B>() => this;
  }
}
