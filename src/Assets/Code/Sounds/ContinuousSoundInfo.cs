/*
 * Asset for a looping sound with an optional intro clip and a distance-based volume curve. play
 * puts both AudioSources on the given object and schedules the loop to start after the intro's
 * length. calculateVolume maps the planar distance to the camera through the curve.
 */
using AdvancedInspector;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Sounds {
  [CreateAssetMenu]
  [AdvancedInspector(true)]
  public class ContinuousSoundInfo : SoundInfoBase
  {
    public AudioClip optionalPreloop;
    public AudioClip loop;
    public AnimationCurve curve;
    public float maxDistance = 50;
    
    public AudioSource play(GameObject go, float volume, AudioType type) {
      float preloopLength = 0;
      if (optionalPreloop) {
        preloopLength = optionalPreloop.length;
        // The intro source is not returned, so callers only control the loop's volume.
        internalPlay(optionalPreloop, go: go, pitch: 1, volume: volume, loop: false, delay: 0, type: type);
      }
      // With no intro the delay stays 0 and the loop starts at once.
      return internalPlay(
        loop, go: go, pitch: 1, volume: volume, loop: true, delay: preloopLength, type: type
      );
    }

    public float calculateVolume(Vector3 position) {
      return calculateVolume(position, curve, maxDistance);
    }

    public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance) {
      var mainCameraPos = CameraFinder.mainCameraPos;
      // Casting to Vector2 drops z, so depth does not affect loudness.
      var distance = ((Vector2)(mainCameraPos - position)).magnitude;
      // With maxDistance 50, a distance of 25 evaluates the curve at 0.5.
      var volume = curve.Evaluate(distance / maxDistance);
      // Curve values below 0.02 are snapped to silence.
      if (volume < 0.02) volume = 0;
      return volume;
    }
  }
}
