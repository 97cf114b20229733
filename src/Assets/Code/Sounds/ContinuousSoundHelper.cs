/*
 * Keeps a continuous sound's volume tied to a target's distance from the main camera, then fades
 * and destroys itself once the target is gone or inactive. playWithVolume puts the helper on a
 * fresh GameObject, and init starts playback there through ContinuousSoundInfo.play and keeps the
 * returned AudioSource. LateUpdate recalculates the volume every frame. Clearing the target via
 * stop makes LateUpdate ramp the volume down and destroy the object. fadeOut first lerps the
 * multiplier to zero and then calls stop.
 */
using System;
using UnityEngine;
using System.Collections;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Sounds {
  public class ContinuousSoundHelper : MonoBehaviour, IMB_LateUpdate {
    private Transform target;
    [NonSerialized]
    public float volumeMultiplier = 1;
    private ContinuousSoundInfo soundInfo;
    private AudioSource audio;

    public void init(GameObject go, ContinuousSoundInfo soundInfo, float volumeMultiplier, AudioType type) {
      this.target = go.transform;
      this.soundInfo = soundInfo;
      this.volumeMultiplier = volumeMultiplier;
      // The AudioSource lives on this helper's own GameObject, not on the target, so destroying
      // this object is what ends playback.
      this.audio = soundInfo.play(gameObject, calculateVolume(), type);
    }

    private float calculateVolume() {
      return soundInfo.calculateVolume(target.position) * volumeMultiplier;
    }

    public void LateUpdate() {
      // Using unity's not so null helper here as we don't expect them to be already destroyed.
      if (target && target.gameObject.activeInHierarchy && audio) {
        audio.volume = calculateVolume();
      }
      else {
        // The check runs before the ramp step, so destruction comes the frame after the volume
        // nears zero; at 10 per unscaled second, full volume 1 takes about 0.1 s.
        if (audio.volume < 0.000001f)
          Destroy(gameObject);
        // Unscaled time keeps the fade going while the game's time scale is zero.
        audio.volume = Mathf.MoveTowards(audio.volume, 0, Time.unscaledDeltaTime * 10);
      }
    }

    public void stop() { target = null; }
    public void fadeOut(float duration = 0.2f) { StartCoroutine(fadeOutEnumerator(duration)); }

    private IEnumerator fadeOutEnumerator(float duration) {
      var startMultiplier = volumeMultiplier;
      foreach (var p in new CoroutineInterval(duration.seconds(), TimeScale.NoPause)) {
        // p.value is the lerp fraction, so with a starting multiplier of 0.8 the halfway point
        // gives 0.4.
        volumeMultiplier = Mathf.Lerp(startMultiplier, 0, p.value);
        yield return null;
      }
      // Pin the multiplier to exactly zero whatever the last interpolation step was, then hand
      // the silent sound to LateUpdate's destroy.
      volumeMultiplier = 0;
      stop();
    }

    public static ContinuousSoundHelper playWithVolume(
      GameObject target, ContinuousSoundInfo soundInfo, float volume, AudioType type
    ) {
      // A separate GameObject lets the sound outlive the target and fade after it is gone.
      var sh = new GameObject("Continuous Sound").AddComponent<ContinuousSoundHelper>();
      // Music helpers survive scene loads; sound helpers go with the scene.
      if (type == AudioType.Music) sh.dontDestroyOnLoad();
      sh.init(target, soundInfo, volume, type);
      return sh;
    }
  }
}
