/*
 * One-based level number as a value type, the counterpart of LevelId, with equality by value and a
 * successor accessor.
 */
using System;
using UnityEngine;

namespace Assets.Code.Models
{
  public struct LevelNumber : IEquatable<LevelNumber>
  {
    public readonly int value;
    public bool Equals(LevelNumber other) => value == other.value;
    public override bool Equals(object obj) => obj != null && obj is LevelNumber && Equals((LevelNumber)obj);
    public override int GetHashCode() => value;
    public static bool operator ==(LevelNumber left, LevelNumber right) => left.Equals(right);
    public static bool operator !=(LevelNumber left, LevelNumber right) => !left.Equals(right);

    public LevelNumber(int value) { this.value = value; }
    /// <summary>
    /// Built on each read and not stored: LevelNumber(3).next is LevelNumber(4), with no upper
    /// bound checked.
    /// </summary>
    public LevelNumber next => new LevelNumber(value + 1);
    public override string ToString() => $"{nameof(LevelNumber)}({value})";
    /// <summary>
    /// Subtracts one, so LevelNumber(1) maps to LevelId(0); LevelNumber(0) gives LevelId(-1), since
    /// nothing here rejects it.
    /// </summary>
    public static implicit operator LevelId(LevelNumber ln) => new LevelId(ln.value - 1);
  }
}
