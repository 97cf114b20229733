// Stand-in for the Unity engine (UnityEngine): Color (floats 0..1) and Color32 (bytes), plain values
// as in Unity; a Color becomes a Color32 by clamping to 0..1 and rounding channel * 255.
using System;

namespace UnityEngine {
  public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);

    public static implicit operator Color32(Color c) => new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));

    static byte toByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
  }

  public struct Color32 {
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }
}
