/*
 * Component that owns at most one ContinuousSoundHelper at a time, starting it on demand or on
 * enable and passing volume, stop and fade requests to it.
 */
using UnityEngine;

namespace Assets.Code.Sounds {
  public class ContinuousSoundPlayer : MonoBehaviour {
    public ContinuousSoundInfo soundInfo;
    public bool playOnEnable = false;
    /// <summary>
    /// fadeOut and stop drop this reference at once, so a new play can start while the old helper
    /// is still fading out.
    /// </summary>
    private ContinuousSoundHelper playingAudio;
    private AudioType type;

    public void init(ContinuousSoundInfo soundInfo, bool playOnEnable = false, AudioType type = AudioType.Sound) {
      this.soundInfo = soundInfo;
      this.playOnEnable = playOnEnable;
      this.type = type;
    }

    public void play() { playWithVolume(1); }

    public void playWithVolume(float volume) { playWithTarget(gameObject, volume); }

    public void playWithTarget(GameObject target, float volume = 1)
    {
      // Repeat calls are ignored while a helper is alive, even with a different target or volume.
      if (playingAudio) return;
      playingAudio = ContinuousSoundHelper.playWithVolume(target, soundInfo, volume, type);
    }

    public void fadeOut() {
      if (playingAudio) { playingAudio.fadeOut(); playingAudio = null; }
    }
    public void stop() {
      if (playingAudio) { playingAudio.stop(); playingAudio = null; }
    }

    public void OnEnable() {
      if (playOnEnable) {
        play();
      }
    }

    /// <summary>
    /// Only the playing helper is changed; the value is not kept for the next play.
    /// </summary>
    public void setVolume(float volume) {
      if (playingAudio) {
        playingAudio.volumeMultiplier = volume;
      }
    }
  }
}
