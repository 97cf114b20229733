/*
 * Applies an impulse force and optional torque to whatever enters the trigger, at most once per
 * cooldown. The force vector is read in world, trigger-local or entering-object-local axes. Car
 * bodies, and wheels when onlyCarBody is off, also notify the play screen through gotForce.
 */
using com.beltelor.TLPLib.Logger;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils {
  class ForceOnTrigger : MonoBehaviour {
    public bool onlyCarBody = true;

    public Vector2 force = new Vector2(0, 10);
    public ForceMode forceDirection = ForceMode.WORLD;
    public float torque = 0;
    public float cooldown = 1f;

    private float lastTrigger = float.MinValue;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (Time.time - lastTrigger < cooldown) return;

      var isBody = collision.gameObject.layer == SRLayers.Body;
      // With onlyCarBody on, wheels fail here and never reach the gotForce branch.
      if ((!onlyCarBody) || isBody) {
        if (isBody || (collision.gameObject.layer == SRLayers.Wheel)) {
          foreach (var screen in PlayScreen.instance) screen.gotForce();
          if (PlayScreen.instance.isEmpty && Log.isWarn) {
            Log.warn(string.Format(
              "{0}#{1}({2}): play screen is empty!",
              nameof(ForceOnTrigger), nameof(OnTriggerEnter2D), collision
            ));
          }
        }

        // Set before the rigidbody check, so a collider without one still starts the cooldown.
        lastTrigger = Time.time;
        if (!collision.attachedRigidbody) return;

        var f = force;
        if (forceDirection == ForceMode.TRIGGER) {
          // TransformDirection only rotates the vector: force (0, 10) in a trigger rotated 90°
          // about z becomes (-10, 0).
          f = transform.TransformDirection(f);
        }
        else if (forceDirection == ForceMode.OBJECT) {
          f = collision.gameObject.transform.TransformDirection(f);
        }

        collision.attachedRigidbody.AddForce(f, ForceMode2D.Impulse);
        if (torque != 0) collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
      }
    }

    /// <summary>
    /// Selects which axes the force vector is expressed in.
    /// </summary>
    public enum ForceMode {
      WORLD,
      TRIGGER,
      OBJECT
    }
  }
}
