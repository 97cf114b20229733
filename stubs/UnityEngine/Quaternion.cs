// Stand-in for the Unity engine (UnityEngine): Quaternion, real rotation math as in Unity. Euler angles
// are in degrees and applied in Unity's order (z, then x, then y); eulerAngles gives them back in
// [0, 360).
using System;
using System.Globalization;

namespace UnityEngine {
  public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion Euler(float x, float y, float z) {
      double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
      var qx = new Quaternion((float)Math.Sin(hx), 0, 0, (float)Math.Cos(hx));
      var qy = new Quaternion(0, (float)Math.Sin(hy), 0, (float)Math.Cos(hy));
      var qz = new Quaternion(0, 0, (float)Math.Sin(hz), (float)Math.Cos(hz));
      return qy * qx * qz;
    }

    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public Vector3 eulerAngles {
      get {
        // Terms of the rotation matrix R = Ry * Rx * Rz.
        double r02 = 2 * (x * z + w * y), r12 = 2 * (y * z - w * x), r22 = 1 - 2 * (x * x + y * y);
        double r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
        double r00 = 1 - 2 * (y * y + z * z), r20 = 2 * (x * z - w * y);
        var sx = Math.Clamp(-r12, -1, 1);
        double ax = Math.Asin(sx), ay, az;
        if (Math.Abs(sx) < 0.9999999) {
          ay = Math.Atan2(r02, r22);
          az = Math.Atan2(r10, r11);
        } else {
          ay = Math.Atan2(-r20, r00);
          az = 0;
        }
        return new Vector3(degrees(ax), degrees(ay), degrees(az));
      }
    }

    static float degrees(double radians) {
      var d = radians * 180 / Math.PI % 360;
      if (d < 0) d += 360;
      return d >= 359.99999 ? 0 : (float)d;
    }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return normalize(new Quaternion(
        a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      double dot = Dot(a, b);
      if (dot < 0) {
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        dot = -dot;
      }
      if (dot > 0.9995) return Lerp(a, b, t);
      var theta = Math.Acos(dot);
      var sin = Math.Sin(theta);
      float wa = (float)(Math.Sin((1 - t) * theta) / sin), wb = (float)(Math.Sin(t * theta) / sin);
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    // The rotation that turns the z axis to forward, and the y axis as near to up (world y) as it can.
    public static Quaternion LookRotation(Vector3 forward) {
      var f = forward.normalizedOrZero;
      if (f == Vector3.zero) return identity;
      var r = Vector3.Cross(new Vector3(0, 1, 0), f).normalizedOrZero;
      if (r == Vector3.zero) r = Vector3.Cross(new Vector3(0, 0, -Math.Sign(f.y)), f).normalizedOrZero;
      var u = Vector3.Cross(f, r);
      return fromAxes(r, u, f);
    }

    // From the columns of a rotation matrix.
    static Quaternion fromAxes(Vector3 c0, Vector3 c1, Vector3 c2) {
      double m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z, m02 = c2.x, m12 = c2.y, m22 = c2.z;
      var trace = m00 + m11 + m22;
      double qx, qy, qz, qw;
      if (trace > 0) {
        var s = Math.Sqrt(trace + 1) * 2;
        qw = s / 4; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
      } else if (m00 > m11 && m00 > m22) {
        var s = Math.Sqrt(1 + m00 - m11 - m22) * 2;
        qw = (m21 - m12) / s; qx = s / 4; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
      } else if (m11 > m22) {
        var s = Math.Sqrt(1 + m11 - m00 - m22) * 2;
        qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = s / 4; qz = (m12 + m21) / s;
      } else {
        var s = Math.Sqrt(1 + m22 - m00 - m11) * 2;
        qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = s / 4;
      }
      return normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
    }

    /// <summary>
    /// AngleAxis is internal in this stub, so only code in the same assembly can call it, unlike
    /// Unity, where Quaternion.AngleAxis is public.
    /// </summary>
    internal static Quaternion AngleAxis(float angle, Vector3 axis) {
      var n = axis.normalizedOrZero;
      var half = angle * Math.PI / 360;
      var s = (float)Math.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
    }

    /// <summary>
    /// Inverse is internal in this stub, unlike Unity, where Quaternion.Inverse is public; for a
    /// unit quaternion, dividing the conjugate by Dot(q, q) gives just the conjugate.
    /// </summary>
    internal static Quaternion Inverse(Quaternion q) {
      var n = Dot(q, q);
      return n == 0 ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

    static Quaternion normalize(Quaternion q) {
      var m = (float)Math.Sqrt(Dot(q, q));
      return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      var t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }

    public override string ToString() =>
      string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
  }
}
