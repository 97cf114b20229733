// Replacement of the maker's utility library (com.beltelor.TLPLib): a span of time in whole
// milliseconds.
using System;

namespace com.beltelor.TLPLib.Data {
  public struct Duration : IEquatable<Duration> {
    public readonly int millis;

    public Duration(int millis) { this.millis = millis; }

    public static Duration fromSeconds(int seconds) => new Duration(seconds * 1000);
    public static Duration fromSeconds(float seconds) => new Duration((int) Math.Round(seconds * 1000));

    public float seconds => millis / 1000f;

    public bool Equals(Duration other) => millis == other.millis;
    public override bool Equals(object obj) => obj is Duration d && Equals(d);
    public override int GetHashCode() => millis;
    public static bool operator ==(Duration a, Duration b) => a.millis == b.millis;
    public static bool operator !=(Duration a, Duration b) => a.millis != b.millis;
    public static bool operator <(Duration a, Duration b) => a.millis < b.millis;
    public static bool operator >(Duration a, Duration b) => a.millis > b.millis;
    public static Duration operator +(Duration a, Duration b) => new Duration(a.millis + b.millis);
    public static Duration operator -(Duration a, Duration b) => new Duration(a.millis - b.millis);
    public static bool operator <=(Duration a, Duration b) => a.millis <= b.millis;
    public static bool operator >=(Duration a, Duration b) => a.millis >= b.millis;

    public override string ToString() => $"{nameof(Duration)}({millis}ms)";
  }

  public static class DurationExts {
    public static Duration minutes(this int minutes) => Duration.fromSeconds(minutes * 60);
  }
}
