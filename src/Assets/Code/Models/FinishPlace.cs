/*
 * Wraps an unsigned finishing place in a value type whose equality, hash and operators compare the
 * place alone.
 */
using System;

namespace Assets.Code.Models
{
  public struct FinishPlace : IEquatable<FinishPlace>
  {
    public readonly uint place;
    public FinishPlace(uint place) { this.place = place; }
    public override string ToString() => $"{nameof(FinishPlace)}[{place}]";
    public bool Equals(FinishPlace other) => place == other.place;
    public override bool Equals(object obj) => obj != null && obj is FinishPlace && Equals((FinishPlace)obj);
    /// <summary>
    /// Equal places give equal hashes; places above int.MaxValue cast to negative values, which
    /// stays consistent.
    /// </summary>
    public override int GetHashCode() => (int)place;
    public static bool operator ==(FinishPlace left, FinishPlace right) => left.Equals(right);
    public static bool operator !=(FinishPlace left, FinishPlace right) => !left.Equals(right);
  }
}
