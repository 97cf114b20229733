/*
 * Applies an impulse force and optional torque to a colliding rigidbody, limited by a cooldown. A
 * hit on a wheel is redirected to its nearest car-body ancestor so the whole car is pushed.
 * Car-body hits also notify the play screen through gotForce and log a warning when none exists.
 * With onlyCar off, any rigidbody is pushed.
 */
using com.beltelor.TLPLib.Logger;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils {
  class ForceOnCollision : MonoBehaviour {
    public bool onlyCar = true;

    public Vector2 force = new Vector2(0, 10);
    public float torque = 0;
    public float cooldown = 1f;

    private float lastTrigger = float.MinValue;

    internal void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;
      if (Time.time - lastTrigger < cooldown) return;
      if (!collision.rigidbody) return;

      var rigidBody = collision.rigidbody;
      var go = collision.gameObject;
      var isBody = go.layer == SRLayers.Body;
      var isWheel = go.layer == SRLayers.Wheel;
      if (isWheel) {
        // Wheels with no Body-layer ancestor are ignored.
        if (!findCarBody(ref go)) return;
        rigidBody = go.GetComponent<Rigidbody2D>();
        isBody = true;
        isWheel = false;
      }

      if (!rigidBody) return;
      if ((!onlyCar) || isBody) {

        if (isBody) {
          foreach (var screen in PlayScreen.instance) screen.gotForce();
          if (PlayScreen.instance.isEmpty && Log.isWarn) {
            Log.warn(string.Format(
              "{0}#{1}({2}): play screen is empty!",
              nameof(ForceOnCollision), nameof(OnCollisionEnter2D), collision
            ));
          }
        }
        
        // The cooldown starts only when force is applied, so rejected hits do not block later
        // ones.
        lastTrigger = Time.time;
        rigidBody.AddForce(force, ForceMode2D.Impulse);
        if (torque != 0) rigidBody.AddTorque(torque, ForceMode2D.Impulse);
      }
    }

    /// <summary>
    /// Walks from go itself up the parent chain and rewrites go to the first Body-layer object
    /// found, so a wheel under an axle under the car body resolves to the car body; on failure go
    /// is left unchanged.
    /// </summary>
    static bool findCarBody(ref GameObject go) {
      for (
        var next = go; next != null;
        next = next.transform.parent != null ? next.transform.parent.gameObject : null
      )
      {
        if (next.layer == SRLayers.Body) {
          go = next;
          return true;
        }
      }
      return false;
    }
  }
}
