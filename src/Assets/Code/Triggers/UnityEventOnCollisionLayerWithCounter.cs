/*
 * Invokes a UnityEvent once, on the counter-th collision with an object on a layer in the mask;
 * later collisions are ignored.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Triggers {
  public class UnityEventOnCollisionLayerWithCounter : MonoBehaviour, IMB_OnCollisionEnter2D {
    public LayerMask layerMask;
    public int counter = 1;
    public UnityEvent onCollision;

    bool triggered;

    public void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;
      if (onCollision == null) return;
      if (triggered) return;

      int layer = collision.gameObject.layer;
      if ((1 << layer & (int)layerMask) == 0) return;

      counter--;
      // With counter 3 the event fires on the third matching hit; a start value of zero or below
      // never equals zero here, so it never fires.
      if (counter == 0) {
        triggered = true;
        onCollision.Invoke();
      }
    }
  }
}
