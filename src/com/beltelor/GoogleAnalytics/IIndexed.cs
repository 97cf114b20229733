/*
 * Exposes an unsigned index for the implementing object.
 */
namespace com.beltelor.GoogleAnalytics {
  public interface IIndexed {
    uint index { get; }
  }
}
