// Stand-in for the Unity engine (UnityEngine): Mathf and Random, real math as in Unity. RoundToInt
// rounds halves to even (Math.Round), Lerp and InverseLerp clamp. Random.Range(int, int) excludes max,
// Range(float, float) includes it; the generator starts from a fixed seed (InitState sets another), so
// runs are repeatable.
using System;

namespace UnityEngine {
  /// <summary>
  /// Float and int math helpers built on System.Math, with Unity's rounding and clamping, plus a
  /// seeded random generator for values, ranges and points on the unit sphere.
  /// </summary>
  public static class Mathf {
    public const float Deg2Rad = (float)(Math.PI / 180);
    public const float Rad2Deg = (float)(180 / Math.PI);

    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int value) => Math.Abs(value);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static float Floor(float f) => (float)Math.Floor(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

    public static float LerpAngle(float a, float b, float t) {
      var delta = Repeat(b - a, 360f);
      if (delta > 180f) delta -= 360f;
      return a + delta * Clamp01(t);
    }

    public static float MoveTowards(float current, float target, float maxDelta) =>
      Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;

    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
  }

  public static class Random {
    static System.Random rng = new System.Random(0);

    /// <summary>
    /// The same seed gives other numbers than in Unity, because this stub draws from System.Random
    /// and Unity uses an xorshift-based generator.
    /// </summary>
    public static void InitState(int seed) => rng = new System.Random(seed);

    // In [0, 1], both ends included.
    public static float value => (float)(rng.NextInt64(0, (1 << 24) + 1) / (double)(1 << 24));

    public static float Range(float min, float max) => min + (max - min) * value;

    public static int Range(int min, int max) =>
      min < max ? (int)(min + rng.NextInt64((long)max - min)) : min > max ? (int)(min - rng.NextInt64((long)min - max)) : min;

    public static Vector3 onUnitSphere {
      get {
        var z = rng.NextDouble() * 2 - 1;
        var angle = rng.NextDouble() * 2 * Math.PI;
        var r = Math.Sqrt(1 - z * z);
        return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
      }
    }
  }
}
