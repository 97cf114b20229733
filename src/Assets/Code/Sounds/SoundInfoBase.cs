/*
 * Shared base for sound assets. internalPlay adds an AudioSource routed to the mixer group and
 * starts it only if the setting for its type is enabled. The source is returned even when muted,
 * so callers can still adjust or destroy it.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.Audio;
using AdvancedInspector;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Sounds {
  public abstract class SoundInfoBase : ScriptableObject {
    public AudioMixerGroup group;

    protected AudioSource internalPlay(
      AudioClip clip, AudioType type, GameObject go = null, float pitch = 1, float volume = 1, bool loop = false,
      float delay = 0) {
      // A created object is left to the caller to destroy, as SoundInfo does.
      if (go == null) {
        go = new GameObject("Audio");
      }

      var audio = go.AddComponent<AudioSource>();
      audio.clip = clip;
      audio.outputAudioMixerGroup = group;
      audio.volume = volume;
      audio.pitch = pitch;
      audio.loop = loop;
      // Types other than Sound and Music are configured but never started.
      if ((Settings.soundsEnabled.value && type == AudioType.Sound) 
        || (Settings.musicEnabled.value && type == AudioType.Music)) {
        if (delay > 0) {
          // Scheduling on the DSP clock lets ContinuousSoundInfo's loop begin where the intro
          // ends.
          audio.PlayScheduled(AudioSettings.dspTime + delay);
        }
        else {
          audio.Play();
        }        
      }

      return audio;
    }

  }
}
