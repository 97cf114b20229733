/*
 * Asset for one-shot sounds that picks a random clip, pitch and volume within set ranges. Each
 * play gets its own GameObject, which is destroyed when playback ends. Any failure is logged and
 * answered with a placeholder AudioSource, so callers always get a source back.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Sounds {
  [CreateAssetMenu]
  [AdvancedInspector(true)]
  public class SoundInfo : SoundInfoBase {
    [Expandable(true, true)]
    public AudioClip[] clips;
    [RangeValue(-3, 3)]
    public RangeFloat pitchRange = new RangeFloat(1, 1);
    [RangeValue(0, 1)]
    public RangeFloat volumeRange = new RangeFloat(1, 1);
    [Inspect("useCustom")]
    public int maxSimultaneousSounds = 4;
    [Inspect("useCustom")]
    public float delayBetweenSounds = 0.2f;
    public bool customDelay = false;
    private bool useCustom { get { return customDelay; } }
    
    public AudioSource play(
      float volume = 1, AudioType type = AudioType.Sound, float delay = 0
    ) {
      AudioSource source = null;
      try {
        // No GameObject is passed, so internalPlay creates a new one for each call.
        source = internalPlay(
          clip: clips.random().get,
          pitch: UnityEngine.Random.Range(pitchRange.min, pitchRange.max),
          volume: UnityEngine.Random.Range(volumeRange.min, volumeRange.max) * volume,
          loop: false,
          delay: delay,
          type: type
        );
        // Abs is needed because the pitch range allows negative values, which play the clip
        // backwards at the same speed.
        var length = source.clip.length / Mathf.Abs(source.pitch);
        // Playback length at the pitch plus delay plus 0.5 s margin: a 2 s clip at pitch 0.5 with
        // 0.3 s delay is destroyed after 4.8 s.
        Destroy(source.gameObject, length + delay + 0.5f);
        return source;
      }
      catch (Exception e) {
        Log.error(this, e);
        // Removes a half-built source so a failed call leaves no stray object.
        if (source) Destroy(source.gameObject);
        var go = new GameObject("Audio error");
        Destroy(go, delay + 0.5f);
        // The placeholder source never plays, and its object is destroyed after the delay plus 0.5
        // s.
        return go.AddComponent<AudioSource>();
      }
    }

    [Inspect("isPlaying")]
    public void playFromUnityEvent() { play(); }

    private bool isPlaying() { return Application.isPlaying; }
  }
}
