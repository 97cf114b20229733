/*
 * Sets a chosen behaviour's enabled flag to the configured value whenever a car body or wheel
 * enters the trigger, with optional debug logging. Start removes this component if no behaviour
 * was assigned.
 */
using UnityEngine;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code.Utils {
  public class DisableEnableBehaviourOnTrigger : MonoBehaviour {
    public Behaviour behaviour;
    public bool enable;
    public bool logDebugStatements = false;

    internal void Start() {
      if (behaviour == null) {
        if (Log.isInfo) Log.info("Behaviour not assigned: "+name);
        Destroy(this);
      }
    }

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;

      if (logDebugStatements && Log.isDebug) Log.rdebug(string.Format("{0}: TriggerEnter2D({1}", name, collision));
      // Checked again because the assigned behaviour may be destroyed after Start.
      if (behaviour == null) return;

      if ((collision.gameObject.layer == SRLayers.Body) || (collision.gameObject.layer == SRLayers.Wheel)) {
        if (logDebugStatements && Log.isDebug) Log.rdebug(string.Format("{0}: {1} enabled = {2} -> {3}", 
          name, behaviour, behaviour.enabled, enable
        ));
        // There is no cooldown or once-only flag, so every entry writes the value again.
        behaviour.enabled = enable;
      }
    }
  }
}
