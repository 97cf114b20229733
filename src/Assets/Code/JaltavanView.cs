using com.beltelor.ObroVia.Analytics;
using UnityEngine;

namespace Assets.Code {
  /// <summary>Opens the partner's TV app in the store, from the start screen's TV icon.</summary>
  public static class JaltavanView {
    public static void show(LORVARELAnalytics analytics) {
      analytics.report(new AE_JaltavanTV(AE_JaltavanTV.Action.Tap), false);
      Application.OpenURL("market://details?id=com.tv.v18.viola");
    }
  }
}
