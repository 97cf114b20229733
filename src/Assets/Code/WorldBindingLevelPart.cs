/*
 * Asset with one level part's audio and particle settings, edited in the inspector in named
 * groups. Nested serializable classes pair a sprite with a one-shot or continuous sound, and a tag
 * with a splash particle prefab and an emission multiplier.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Sounds;
using UnityEngine;
using AdvancedInspector;
using UnityEngine.Audio;

namespace Assets.Code {
  [AdvancedInspector(true)]
  public class WorldBindingLevelPart : ScriptableObject {
    const string GROUP_SOUNDS = "Sounds";
    const string GROUP_PARTICLES = "Particles";
    const string GROUP_BATCH_ADD = "Batch add to levels";

    [System.Serializable, Expandable]
    public class HitSoundData {
      public Sprite sprite;
      public SoundInfo sound;
    }

    [System.Serializable, Expandable]
    public class DriveSoundData {
      public Sprite sprite;
      public ContinuousSoundInfo sound;
    }

    [System.Serializable, Expandable]
    public class SplashParticleData {
      /// <summary>
      /// The tag is picked from the project's tag list in the inspector.
      /// </summary>
      [TextField(TextFieldType.Tag)]
      public string tag;
      public GameObject particle;
      public float emitCountMultiplier = 1f;
    }

    // Sounds
    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo customCoinSound;
    [Group(GROUP_SOUNDS)]
    public SoundInfo carShakeSound;
    [Group(GROUP_SOUNDS)]
    public SoundInfo finishSound;
    /// <summary>
    /// Lists start empty, so an asset created in code has no null lists.
    /// </summary>
    [Group(GROUP_SOUNDS)]
    public List<HitSoundData> hitSoundData = new List<HitSoundData>();
    [Group(GROUP_SOUNDS)]
    public List<DriveSoundData> driveSoundData = new List<DriveSoundData>();

    [Group(GROUP_SOUNDS)]
    public bool useSoundEffectPlayerDistance;

    /// <summary>
    /// Exposes the flag under the name the Inspect attributes below use, so the distance limit and
    /// curve are shown only when it is true.
    /// </summary>
    bool useSoundEffectDistance => this.useSoundEffectPlayerDistance;

    [Group(GROUP_SOUNDS), Inspect("useSoundEffectDistance")]
    public float soundMaxDistance = 50;
    [Group(GROUP_SOUNDS), Inspect("useSoundEffectDistance")]
    public AnimationCurve soundDistanceCurve;
    [Group(GROUP_SOUNDS)]
    public AudioMixerGroup carAudioGroup;

    // Particles
    [Group(GROUP_PARTICLES)]
    public List<SplashParticleData> splashParticles = new List<SplashParticleData>();
  }
}
