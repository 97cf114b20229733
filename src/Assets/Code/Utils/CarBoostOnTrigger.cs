/*
 * Gives the current car a timed speed boost when its body enters the trigger.
 */
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  public class CarBoostOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
    public bool onlyOnce = true;
    public float speedMultiplier = 1.5f;
    public float boostDuration = 2f;
    private bool triggered;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (onlyOnce && triggered) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        foreach (var car in PlayScreen.carInstance) {
          // triggered is set only when a car exists, so with no car the trigger stays armed even
          // with onlyOnce.
          triggered = true;
          car.speedBoost(speedMultiplier, boostDuration);
        }
      }
    }
  }
}
