/*
 * Turns on every MonoBehaviour on the GameObject holding the assigned behaviour when a car body or
 * wheel enters, at most once per cooldown. Start removes this component if nothing was assigned.
 */
using Assets.Code.Screens;
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code.Utils {
  // A class that enables all MonoBehaviours on another GameObject
  // when a collision is triggered.
  public class EnableOnTrigger : MonoBehaviour {
    public MonoBehaviour behaviour;
    public float cooldown = 1f;

    private float lastTrigger = float.MinValue;

    internal void Start() {
      if (behaviour == null) {
        if (Log.isInfo) Log.info("Behaviour not assigned: "+name);
        Destroy(this);
      }
    }

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      // With lastTrigger at float.MinValue the first difference is about 3.4e38, so the first
      // entry always passes.
      if (Time.time - lastTrigger < cooldown) return;

      if ((collision.gameObject.layer == SRLayers.Body) || (collision.gameObject.layer == SRLayers.Wheel)) {
        lastTrigger = Time.time;
        // This covers all MonoBehaviours on that object, including the assigned one itself.
        var components = behaviour.GetComponents<MonoBehaviour>();
        foreach (var c in components) {
          c.enabled = true;
        }
      }
    }
  }
}
