/*
 * Converts an analytics event into a Google Analytics app view.
 */
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGAAppView : IConvertableToGA {
    GAAppView toGA();
  }
}
