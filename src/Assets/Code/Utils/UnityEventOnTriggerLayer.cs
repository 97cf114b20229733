/*
 * Invokes a UnityEvent when any collider on a layer in the mask enters the trigger, by default
 * only the first time.
 */
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils {
  public class UnityEventOnTriggerLayer : MonoBehaviour {
    public LayerMask layerMask;
    public UnityEvent onTrigger;
    public bool onlyOnce = true;
    private bool triggered;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (onTrigger == null) return;
      if (onlyOnce && triggered) return;

      var layer = collision.gameObject.layer;
      // Layer 8 matches only if bit 256 is set in the mask.
      if ((1 << layer & layerMask) == 0) return;

      triggered = true;
      onTrigger.Invoke();
    }
  }
}
