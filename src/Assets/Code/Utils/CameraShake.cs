/*
 * Sets the configured shake duration and strength on the current play screen, if one exists; with
 * none, the call does nothing.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils {
  public class CameraShake : MonoBehaviour {
    [SerializeField] private float duration = 0.5f;
    [SerializeField] private float strength = 0.2f;

    public void shake() {
      foreach (var playScreen in PlayScreen.instance) {
        playScreen.customShakeSeconds = duration;
        playScreen.customShakeMagnitude = strength;
      }
    }
  }
}
