/*
 * Invokes a UnityEvent when a car body enters the trigger, only the first time by default or on
 * every entry when onlyOnce is off; wheels do not count.
 */
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils {
  public class UnityEventOnTrigger : MonoBehaviour {
    public UnityEvent onTrigger;
    public bool onlyOnce = true;
    private bool triggered;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (onTrigger == null) return;
      if (onlyOnce && triggered) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        triggered = true;
        onTrigger.Invoke();
      }
    }
  }
}
