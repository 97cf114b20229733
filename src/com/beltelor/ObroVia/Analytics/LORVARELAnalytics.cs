
namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Omitting skipWhitelist leaves the whitelist step in place for that event.
  /// </summary>
  public interface LORVARELAnalytics {
    /// <summary>
    /// Send the event to all analytics.
    /// </summary>
    void report(IBaseAnalyticsEvent data, bool skipWhitelist = false);
  }
}
