using Assets.Code.Utils;
using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Init {
  /// <summary>
  /// Reports analytics events for screens that are made in the scene and get no analytics handed
  /// in, through the analytics InitializationController gives the scene's components.
  /// </summary>
  public static class AnalyticsReporter {
    public static void report(IBaseAnalyticsEvent data, bool skipWhitelist) =>
      AnalyticsOnTrigger.analytics.report(data, skipWhitelist);
  }
}
