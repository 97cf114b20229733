/*
 * Zero-based level index as a value type, compared by value and implicitly convertible to the
 * one-based LevelNumber.
 */
using System;

namespace Assets.Code.Models
{
  public struct LevelId : IEquatable<LevelId>
  {
    public readonly int value;
    public bool Equals(LevelId other) => value == other.value;
    public override bool Equals(object obj) => obj != null && obj is LevelId && Equals((LevelId)obj);
    public override int GetHashCode() => value;
    public static bool operator ==(LevelId left, LevelId right) => left.Equals(right);
    public static bool operator !=(LevelId left, LevelId right) => !left.Equals(right);

    public LevelId(int value) { this.value = value; }
    public override string ToString() => $"{nameof(LevelId)}({value})";
    /// <summary>
    /// Adds one, so LevelId(0) becomes LevelNumber(1); LevelNumber's conversion subtracts one, so
    /// the two round-trip.
    /// </summary>
    public static implicit operator LevelNumber(LevelId id) => new LevelNumber(id.value + 1);
  }
}
