/*
 * Applies an impulse force and optional torque to the rigidbody of any collider carrying the
 * chosen tag, once per cooldown. Tagged car bodies and wheels also notify the play screen through
 * gotForce, with a warning when none exists.
 */
using Assets.Code.Screens;
using System;
using AdvancedInspector;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public class ForceOnTriggerTag : MonoBehaviour {
    [TextField(TextFieldType.Tag)]
    public String tag;

    public Vector2 force = new Vector2(0, 10);
    public float torque = 0;
    public float cooldown = 1f;

    private float lastTrigger = float.MinValue;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (Time.time - lastTrigger < cooldown) return;

      var layer = collision.gameObject.layer;
      // Matching is by tag only; the layer decides just whether gotForce is sent.
      if (collision.CompareTag(tag)) {
        if (layer == SRLayers.Body || layer == SRLayers.Wheel) {
          foreach (var screen in PlayScreen.instance) screen.gotForce();
          if (PlayScreen.instance.isEmpty && Log.isWarn) {
            Log.warn(string.Format(
              "{0}#{1}({2}): play screen is empty!",
              nameof(ForceOnTriggerTag), nameof(OnTriggerEnter2D), collision
            ));
          }
        }

        lastTrigger = Time.time;
        collision.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
        if (torque != 0) collision.attachedRigidbody.AddTorque(torque, ForceMode2D.Impulse);
      }
    }
  }
}
