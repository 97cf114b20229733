using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Threads;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// The library as the game starts it: its analytics, sending to Google Analytics, Firebase and
  /// Flurry, and its purchases.
  /// </summary>
  public class ObroVia {
    /// <summary>The analytics clients, and how the game wraps the library's analytics.</summary>
    public class AnalyticsDependencies {
      public readonly IGAClient gaClient;
      public readonly IFirebaseAnalytics firebaseAnalytics;
      public readonly IFlurryAgent flurry;
      public readonly LORVARELAnalyticsSettings settings;
      public readonly Fn<LORVARELAnalytics, LORVARELAnalytics> analytics;

      public AnalyticsDependencies(
        IGAClient obroViaAnalytics, IFirebaseAnalytics firebaseAnalytics, IFlurryAgent flurryClient,
        LORVARELAnalyticsSettings settings, Fn<LORVARELAnalytics, LORVARELAnalytics> analytics
      ) {
        gaClient = obroViaAnalytics;
        this.firebaseAnalytics = firebaseAnalytics;
        flurry = flurryClient;
        this.settings = settings;
        this.analytics = analytics;
      }
    }

    public readonly LORVARELAnalytics analytics;
    public readonly ITLPIAB iab;

    /// <summary>Call first thing when the game starts, on the main thread.</summary>
    public static void gameStart() => OnMainThread.init();

    /// <summary>
    /// With a keep-alive period in seconds (not -1), Google Analytics gets a keep-alive event
    /// after each such time without an event. The purchases are set up for the skus given.
    /// </summary>
    public ObroVia(
      bool testMode, Future<LORVARELConfig> lorvarelConfig, TLPIAB.InitData iabOptions,
      AnalyticsDependencies analyticsDependencies, ImmutableArray<string> skus, Option<ITiming> timing,
      int analyticsKeepAliveSeconds
    ) {
      var deps = analyticsDependencies;
      var real = new LORVARELAnalyticsReal(deps.gaClient, deps.firebaseAnalytics, deps.flurry, deps.settings);
      analytics = deps.analytics(
        analyticsKeepAliveSeconds == -1
          ? real
          : (LORVARELAnalytics) new LORVARELAnalyticsKeepAliveWrapper(real, analyticsKeepAliveSeconds.seconds())
      );
      iab = TLPIAB.create(analytics, iabOptions, skus);
    }
  }
}
