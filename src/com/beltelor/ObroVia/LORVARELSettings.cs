/*
 * Static settings for the app, mostly read from generated build info: screen flags, app info,
 * error-reporting data, analytics init data and config URLs. Error reporting parses the Sentry
 * DSN, logging each parse error, and reads currentScreen lazily through its extra callback. Debug
 * builds may override config URLs with custom test values. Batch support is wired to a fake
 * implementation that only logs.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Screens;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Logger.Reporting;

namespace com.beltelor.ObroVia {
  public static class LORVARELSettings {
    public static readonly bool portrait = false;
    public static readonly bool androidUseStableLayout = true;
    public static readonly int screenTimeout = -1;
    public static readonly string sentryDsn = GeneratedBuildInfo.sentryDSN;

    public static readonly ErrorReporter.AppInfo appInfo =
      new ErrorReporter.AppInfo(
        GeneratedBuildInfo.bundleIdentifier, GeneratedBuildInfo.bundleVersion, GeneratedBuildInfo.productName
      );

    public static string appName => appInfo.productName;
    public static string appVersion => appInfo.bundleVersion;
    /// <summary>
    /// Mutable and read by the error-report extra callback when a report is built, so it shows the
    /// screen at report time.
    /// </summary>
    public static Option<ScreenChangeData> currentScreen = Option<ScreenChangeData>.None;

    private static ImmutableArray<string> debugConfigUrl(string custom, ImmutableArray<string> defaultValues)
      => custom.Trim().nonEmptyOpt(trim: false).fold(defaultValues, ImmutableArray.Create);

    public static readonly Option<ErrorReportingData> errorReportingData =
      new ErrorReportingData(
        appInfo,
        SentryAPI.DSN.fromDSN(GeneratedBuildInfo.sentryDSN)
          .tap(e => {
            // Each parse error on the left side is logged at error level.
            foreach (var error in e.leftValue) {
              if (Log.isError) Log.error($"Error while parsing sentry DSN: {error}");
            }
          })
          .rightValue,
        isTest: true,
        extra: add => {
          // Adds the CurrentScreen extra only when a screen has been recorded.
          foreach (var screen in currentScreen) {
            add("CurrentScreen", screen.ToString());
          }
        }
      ).some();

    public static readonly Option<GoogleAnalyticsInitData> analytics =
      new GoogleAnalyticsInitData(GeneratedBuildInfo.analyticsIds, appName, appVersion).some();

    // Use debug configs on debug builds.
    public static readonly ConfigUrls configurationUrls = 
      UnityEngine.Debug.isDebugBuild
      ? new ConfigUrls(
        debugConfigUrl(GeneratedBuildInfo.customTestGameConfig, ConfigUrls.PRODUCTION_URLS.game),
        debugConfigUrl(GeneratedBuildInfo.customTestObroViaConfig, ConfigUrls.PRODUCTION_URLS.obroVia)
      )
      : ConfigUrls.PRODUCTION_URLS;
  }

  public struct BatchCfg {
    public readonly string androidApiKey, iosApiKey;
    public readonly SetupCallbacks setupCallbacks;

    public BatchCfg(string androidApiKey, string iosApiKey, SetupCallbacks setupCallbacks) {
      this.androidApiKey = androidApiKey;
      this.iosApiKey = iosApiKey;
      this.setupCallbacks = setupCallbacks;
    }

    public struct SetupCallbacks {
      public Act<Unit> beforeStart, afterStart;

      /// <summary>
      /// Callbacks that do nothing, for setups with no extra steps.
      /// </summary>
      public static readonly SetupCallbacks empty = new SetupCallbacks(_ => {}, _ => {});
      public SetupCallbacks(Act<Unit> beforeStart, Act<Unit> afterStart) {
        this.beforeStart = beforeStart;
        this.afterStart = afterStart;
      }
    }

    public override string ToString() => $"Batch[{nameof(androidApiKey)}: {androidApiKey}, {nameof(iosApiKey)}: {iosApiKey}, {nameof(setupCallbacks)}: {setupCallbacks}]";
  }

  public static class BatchSupport {
    /// <summary>
    /// Ignores the given config and returns the shared fake, so redeemCode calls only log.
    /// </summary>
    public static BatchOps init(BatchCfg config) => FakeBatchOps.instance;
  }

  class FakeBatchOps : BatchOps {
    public static readonly FakeBatchOps instance = new FakeBatchOps();
    private FakeBatchOps() { }

    public void redeemCode(string code) {
      // Logs the code at warning level and does nothing else.
      if (Log.isWarn) Log.warn($"{nameof(FakeBatchOps)}: {nameof(redeemCode)}({code})");
    }
  }
}
