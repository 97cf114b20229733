/*
 * Switches off enemy contact with hysteresis. After collisionFrames consecutive physics steps of
 * the body touching enemy layers, it hides floaters and enables the trigger object. After at least
 * disabledFrames steps it switches back, once the triggers no longer touch enemies.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class CollisionWithEnemyDisabler : MonoBehaviour {
    readonly int layerMask = SRLayers.Enemy_Wheel.mask | SRLayers.Enemy.mask;
    public Rigidbody2D body, triggers;
    public GameObject floaters;

    public int collisionFrames; public int disabledFrames;

    bool disabled;
    int disabledFor, collidingFor;

    void FixedUpdate() {
      if (!disabled) {
        if (body.IsTouchingLayers(layerMask)) {
          if (++collidingFor >= collisionFrames)
            changeState(true);
        }
        else collidingFor = 0;
      }
      else {
        // disabledFor keeps counting past the threshold until the triggers are clear.
        if (++disabledFor >= disabledFrames) {
          if (!triggers.IsTouchingLayers(layerMask))
            changeState(false);
        }
      }
    }

    void changeState(bool disable) {
      disabled = disable;
      disabledFor = 0;
      collidingFor = 0;

      floaters.SetActive(!disable);
      triggers.gameObject.SetActive(disable);
    }
  }
}
