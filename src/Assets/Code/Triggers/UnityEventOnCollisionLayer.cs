/*
 * Invokes a UnityEvent when this object collides with an object on a layer in the mask, by default
 * only the first time.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Triggers {
  public class UnityEventOnCollisionLayer : MonoBehaviour, IMB_OnCollisionEnter2D {
    public LayerMask layerMask;
    public bool onlyOnce = true;
    public UnityEvent onCollision;

    bool triggered;

    public void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;
      if (onCollision == null) return;
      if (onlyOnce && triggered) return;

      int layer = collision.gameObject.layer;
      // Layer 8 gives bit 256, so the event fires only if the mask has that bit set.
      if ((1 << layer & (int)layerMask) == 0) return;
      
      triggered = true;
      onCollision.Invoke();
    }
  }
}
