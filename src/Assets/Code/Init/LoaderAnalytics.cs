/*
 * Decorates an analytics sink so events are forwarded only in a player build; in the editor, every
 * report is silently dropped.
 */
using com.beltelor.ObroVia.Analytics;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Init {
  public class LoaderAnalytics : LORVARELAnalytics {
    [NotNull] readonly LORVARELAnalytics backing;
    readonly bool isApp = !Application.isEditor;

    public LoaderAnalytics(LORVARELAnalytics backing) {
      this.backing = backing;
    }
    
    public void report(IBaseAnalyticsEvent data, bool skipWhitelist) {
      if (isApp) backing.report(data, skipWhitelist);
    }
  }
}
