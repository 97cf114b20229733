/*
 * Replaces the velocity of whatever enters the trigger with a fixed vector, at most once per
 * cooldown, so earlier speed is discarded rather than added to. Car bodies, and wheels when
 * onlyCarBody is off, also notify the play screen through gotForce.
 */
using Assets.Code.Screens;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  class VelocityOnTrigger : MonoBehaviour {
    public bool onlyCarBody = true;

    public Vector2 velocity = new Vector2(0, 10);
    public float cooldown = 1f;

    private float lastTrigger = float.MinValue;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (Time.time - lastTrigger < cooldown) return;

      var isBody = collision.gameObject.layer == SRLayers.Body;
      if ((!onlyCarBody) || isBody) {
        if (isBody || (collision.gameObject.layer == SRLayers.Wheel)) {
          foreach (var screen in PlayScreen.instance) screen.gotForce();
          if (PlayScreen.instance.isEmpty && Log.isWarn) {
            Log.warn(string.Format(
              "{0}#{1}({2}): play screen is empty!",
              nameof(VelocityOnTrigger), nameof(OnTriggerEnter2D), collision
            ));
          }
        }

        lastTrigger = Time.time;
        // Angular velocity is left untouched.
        collision.attachedRigidbody.velocity = velocity;
      }
    }
  }
}
