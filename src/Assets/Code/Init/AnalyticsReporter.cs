using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Init {
  /// <summary>
  /// Reports analytics events for screens that are made in the scene and get no analytics handed
  /// in. Set up by <see cref="InitializationController"/>.
  /// </summary>
  public static class AnalyticsReporter {
    public static LORVARELAnalytics analytics;

    public static void report(IBaseAnalyticsEvent data, bool skipWhitelist) =>
      analytics.report(data, skipWhitelist);
  }
}
