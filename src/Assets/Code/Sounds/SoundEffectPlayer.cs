/*
 * Plays a one-shot SoundInfo, optionally on enable. It uses the play screen's position-based
 * volume when a play screen exists and full volume otherwise.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds {
  class SoundEffectPlayer : MonoBehaviour, IMB_OnEnable {
    public SoundInfo soundInfo;
    public bool playOnEnable = false;
    
    public void play() {
      playAtPosition(transform.position);
    }

    public void playWithVolume(float volume) {
      // A missing soundInfo plays nothing.
      if (soundInfo) soundInfo.play(volume);
    }

    protected void playAtPosition(Vector3 pos) {
      // The instance is iterated as an option: the body runs at most once, and its return skips
      // the full-volume fallback.
      foreach (var screen in Screens.PlayScreen.instance) {
        playWithVolume(screen.soundEffectVolume(pos));
        return;
      }
      playWithVolume(1);
    }

    public void OnEnable() {
      if (playOnEnable) {
        play();
      }
    }
  }
}
