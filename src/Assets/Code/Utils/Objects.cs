/*
 * Serializable audio settings: a clip with its volume, and a variant that adds fade-in and
 * fade-out durations and a random-start looping flag.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [System.Serializable]
  public struct Audio {
    public AudioClip clip;
    public float volume;
  }

  [System.Serializable]
  public struct AudioWithFade {
    public AudioClip clip;
    public float volume;
    public float fadeInDuration, fadeOutDuration;
    public bool startAtRandomAndLoop;
  }
}
