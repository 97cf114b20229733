// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated as Unity does:
// keys are kept sorted by time; between two keys the value is the cubic Hermite of their values and
// tangents (out-tangent of the left key, in-tangent of the right one; Keyframe(time, value) has flat
// tangents, which gives an S-shaped ease); before the first and after the last key the curve stays at
// that key's value. No keys evaluate to 0.
using System;

namespace UnityEngine {
  public struct Keyframe {
    public Keyframe(float time, float value) {
      this.time = time;
      this.value = value;
      inTangent = 0;
      outTangent = 0;
    }

    public float time { get; set; }
    public float value { get; set; }
    public float inTangent { get; set; }
    public float outTangent { get; set; }
  }

  [Serializable]
  public class AnimationCurve {
    Keyframe[] sorted = new Keyframe[0];

    public Keyframe[] keys {
      get => (Keyframe[])sorted.Clone();
      set {
        sorted = (Keyframe[])value.Clone();
        Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
      }
    }

    public float Evaluate(float time) {
      var n = sorted.Length;
      if (n == 0) return 0f;
      if (time <= sorted[0].time) return sorted[0].value;
      if (time >= sorted[n - 1].time) return sorted[n - 1].value;
      var i = 1;
      while (sorted[i].time < time) i++;
      Keyframe a = sorted[i - 1], b = sorted[i];
      var dt = b.time - a.time;
      if (dt <= 0) return b.value;
      var s = (time - a.time) / dt;
      float s2 = s * s, s3 = s2 * s;
      return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent +
             (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
    }
  }
}
