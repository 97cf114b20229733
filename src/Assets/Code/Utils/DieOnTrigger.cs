/*
 * Makes the current play screen lose when a car body, not a wheel, enters the trigger; with no
 * play screen nothing happens.
 */
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  public class DieOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
    public void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        foreach (var screen in PlayScreen.instance) screen.lose();
      }
    }
  }
}
