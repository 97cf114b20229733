using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Performance {
  /// <summary>
  /// Made in the editor only: logs the frames drawn each second, every five seconds.
  /// </summary>
  public class PerformanceTest : MonoBehaviour {
    const float PERIOD_SECONDS = 5;
    float periodStart;
    int frames;

    void Update() {
      frames++;
      var passed = Time.unscaledTime - periodStart;
      if (passed < PERIOD_SECONDS) return;
      Log.info($"{nameof(PerformanceTest)}: {frames / passed:F1} frames a second");
      periodStart = Time.unscaledTime;
      frames = 0;
    }
  }
}
