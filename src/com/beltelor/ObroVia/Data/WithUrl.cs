/*
 * Pairs a value with a URL; the static a helper builds one with A inferred from its argument.
 */
namespace com.beltelor.ObroVia.Data {
  public static class WithUrl {
    public static WithUrl<A> a<A>(A value, string url) { return new WithUrl<A>(value, url); }
  }

  public struct WithUrl<A> {
    public readonly A value;
    public readonly string url;

    public WithUrl(A value, string url) {
      this.value = value;
      this.url = url;
    }

    public override string ToString() { return $"{nameof(WithUrl)}[url={url}, {value}]"; }
  }
}
