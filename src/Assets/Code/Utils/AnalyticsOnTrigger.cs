/*
 * Reports an analytics event with the configured action and label when a car body or wheel enters
 * the trigger, at most once per cooldown window.
 */
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Init;
using UnityEngine;

namespace Assets.Code.Utils {
  public class AnalyticsOnTrigger : MonoBehaviour {
    /// <summary>
    /// Shared by every instance and must be assigned before any trigger fires.
    /// </summary>
    public static LORVARELAnalytics analytics;

    public string action, label;

    public float cooldown = 1f;
    private float lastTrigger = float.MinValue;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (Time.time - lastTrigger < cooldown) return;

      if ((collision.gameObject.layer == SRLayers.Body) || (collision.gameObject.layer == SRLayers.Wheel)) {
        lastTrigger = Time.time;
        analytics.report(new AE_OnTrigger(action: action, label: label), skipWhitelist: false);
      }
    }
  }
}
