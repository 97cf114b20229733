/*
 * Activates or deactivates a chosen GameObject, per the enable flag, when a car body or wheel
 * enters the trigger; Start removes this component if no object was assigned.
 */
using UnityEngine;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code.Utils {
  public class DisableEnableGOOnTrigger : MonoBehaviour {
    public bool enable = false;
    public GameObject go;

    internal void Start() {
      if (go == null) {
        if (Log.isInfo) Log.info("GameObject not assigned: "+name);
        Destroy(this);
      }
    }

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;

      if (collision.gameObject == null) return;

      if ((collision.gameObject.layer == SRLayers.Body) || (collision.gameObject.layer == SRLayers.Wheel)) {
        if (go != null) go.SetActive(enable);
      }
    }
  }
}
