/*
 * Fires start, while and end events for contact with the mask's layers, checked each physics step,
 * with a grace period: contact counts as ongoing until more than durationInFrames steps pass
 * without touching.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Triggers {
  [RequireComponent(typeof(Rigidbody2D))]
  public class UnityEventWhileColliding : MonoBehaviour, IMB_Awake, IMB_FixedUpdate {
    public LayerMask layerMask;
    [Help(HelpType.Info, "Number of FixedUpdate frames not colliding until collision stops.")]
    public int durationInFrames;
    public UnityEvent startColliding;
    public UnityEvent whileColliding;
    public UnityEvent endColliding;

    Rigidbody2D rigidbody2D;
    bool prevColliding;
    int framesNotColliding;

    public void Awake() {
      rigidbody2D = GetComponent<Rigidbody2D>();
      // Starts past the grace period so the object does not count as colliding before any contact.
      framesNotColliding = this.durationInFrames + 1;
    }

    public void FixedUpdate() {
      bool touchingLayers = rigidbody2D.IsTouchingLayers((int)layerMask);
      bool colliding;
      if (touchingLayers) framesNotColliding = 0;
      else framesNotColliding++;
      // With durationInFrames 2, steps without contact count 1, 2, 3; colliding holds through 2
      // and endColliding fires at 3.
      colliding = touchingLayers || framesNotColliding <= this.durationInFrames;
      
      if (colliding) {
        if (!prevColliding) startColliding?.Invoke();
        whileColliding?.Invoke();
      }
      else {
        if (prevColliding) endColliding?.Invoke();
      }
      prevColliding = colliding;
    }
  }
}
