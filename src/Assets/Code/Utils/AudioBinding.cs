/*
 * Plays one clip on a scene-persistent audio source and hands itself back through release once its
 * playback time has passed. The plain overload plays at a fixed volume for the clip's length. The
 * fade overload plays for a given duration, optionally from a random point on loop, while
 * FixedUpdate scales the volume by fade ramps measured in unscaled time.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils
{
  public class AudioBinding : MonoBehaviour
  {
    public AudioSource audioSource;
    float fadeInDuration, fadeOutDuration;

    const float setExponent = 1.660964f;
    const float getExponent = 0.60206f;

    float endTime;
    float startTime;
    float maxVolume;

    public Action<AudioBinding> release;

    internal void Awake() {
      DontDestroyOnLoad(this);
    }

    public void play(Audio audio) {
      var length = audio.clip.length;
      startTime = Time.unscaledTime;
      endTime = Time.unscaledTime + length;

      audioSource.volume = maxVolume = audio.volume;
      audioSource.clip = audio.clip;
      audioSource.Play();
      // The extra 0.1 s lets the clip end before finish clears it and returns the binding.
      ASync.WithDelay(length + 0.1f, finish);
    }

    public void play(AudioWithFade audio, float duration)
    {
      fadeInDuration = audio.fadeInDuration;
      fadeOutDuration = audio.fadeOutDuration;

      startTime = Time.unscaledTime;
      endTime = Time.unscaledTime + duration;

      audioSource.volume = maxVolume = audio.volume;
      audioSource.clip = audio.clip;
      if (audio.startAtRandomAndLoop) {
        audioSource.time = UnityEngine.Random.value * audio.clip.length;
        audioSource.loop = true;
      }
      // Runs the fade once before Play, so a fade-in starts at zero instead of full volume.
      FixedUpdate();
      audioSource.Play();
      ASync.WithDelay(duration + 0.1f, finish);
    }

    internal void FixedUpdate()
    {
      if (fadeOutDuration != 0 || fadeInDuration != 0)
      {
        // The multiplier is the smallest of 1 and each active ramp, then scaled by maxVolume: with
        // fadeInDuration 2 and maxVolume 0.8, one second in gives min(1, 0.5) × 0.8 = 0.4, which
        // is clamped and raised to setExponent before it is written.
        var fadeMult = 1f;
        if (fadeOutDuration != 0)
        {
          fadeMult = Mathf.Min(fadeMult, (endTime - Time.unscaledTime) / fadeOutDuration);
        }
        if (fadeInDuration != 0)
        {
          fadeMult = Mathf.Min(fadeMult, (Time.unscaledTime - startTime) / fadeInDuration);
        }
        fadeMult *= maxVolume;

        if (fadeMult < maxVolume)
        {
          audioSource.volume = Mathf.Pow(Mathf.Clamp01(fadeMult), setExponent);
        }
      }
    }

    void finish() {
      audioSource.clip = null;
      audioSource.Stop();
      release(this);
    }

    public void reset() {
      audioSource.loop = false;
      fadeInDuration = fadeOutDuration = 0;
    }
  }
}
