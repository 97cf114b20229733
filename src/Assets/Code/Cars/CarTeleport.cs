/*
 * When a collider on the Body layer enters this trigger, the object owning its attached
 * Rigidbody2D jumps to the target's position; colliders with no Rigidbody2D are skipped.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Cars {
  class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {
    public Transform target;

    public void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.layer == (int) SRLayers.Body) {
          var rb2d = collision.attachedRigidbody;
          if(!rb2d) return;
          rb2d.gameObject.transform.position = target.position;
        }
    }
  }
}
