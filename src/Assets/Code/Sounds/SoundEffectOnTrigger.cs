/*
 * Plays its sound at a colliding object's position when a collider on the body layer enters the
 * trigger. With onlyOnce set, only the first such entry plays.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.Code.Sounds {
  class SoundEffectOnTrigger : SoundEffectPlayer, IMB_OnTriggerEnter2D {
    public bool onlyOnce;
    private bool triggered;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (onlyOnce && this.triggered) return;
      if (collision.gameObject.layer == SRLayers.Body) {
        this.triggered = true;
        playAtPosition(collision.transform.position);
      }
    }
  }
}
