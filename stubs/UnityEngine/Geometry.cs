// Stand-in for the Unity engine (UnityEngine): Rect (position and size) and Bounds (an axis-aligned
// box by centre and extents), plain values as in Unity.
namespace UnityEngine {
  public struct Rect {
    public Rect(float x, float y, float width, float height) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    public float x { get; set; }
    public float y { get; set; }
    public float width { get; set; }
    public float height { get; set; }
    public Vector2 size => new Vector2(width, height);
  }

  public struct Bounds {
    Vector3 c, e;

    public Bounds(Vector3 center, Vector3 size) {
      c = center;
      e = size * 0.5f;
    }

    public Vector3 center {
      get => c;
      set => c = value;
    }

    public Vector3 size {
      get => e * 2f;
      set => e = value * 0.5f;
    }

    public Vector3 extents {
      get => e;
      set => e = value;
    }

    public Vector3 min => c - e;
    internal Vector3 max => c + e;

    // Grows to hold the other box too.
    public void Encapsulate(Bounds bounds) {
      var lo = Vector3.Min(min, bounds.min);
      var hi = Vector3.Max(max, bounds.max);
      c = (lo + hi) * 0.5f;
      e = (hi - lo) * 0.5f;
    }
  }
}
