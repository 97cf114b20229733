// Replacement of the maker's utility library (com.beltelor.TLPLib): Durations from numbers,
// rounding, random numbers in a range, numbers from bytes.
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Extensions {
  public static class DataExts {
    public static Duration seconds(this int seconds) => Duration.fromSeconds(seconds);
    public static Duration seconds(this float seconds) => Duration.fromSeconds(seconds);
    public static Duration second(this int seconds) => Duration.fromSeconds(seconds);
    public static Duration toDuration(this TimeSpan span) => new Duration((int) span.TotalMilliseconds);
    public static int roundToInt(this float value) => UnityEngine.Mathf.RoundToInt(value);
    public static float nextFloat(this Random random, float from, float to) => from + (float) random.NextDouble() * (to - from);

    /// <summary>The two bytes from startIndex as a ushort, in BitConverter's order.</summary>
    public static Functional.Try<ushort> toUShort(this byte[] bytes, int startIndex = 0) =>
      Functional.F.doTry(() => BitConverter.ToUInt16(bytes, startIndex));
  }
}
