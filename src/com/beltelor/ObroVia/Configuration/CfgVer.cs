/*
 * Wraps a config version string in a value type whose equality, hash and == and != operators all
 * compare only the wrapped string, so two versions with the same text are equal.
 */
using System;

namespace com.beltelor.ObroVia.Configuration {
  public struct CfgVer : IEquatable<CfgVer> {
    public readonly string value;

    public CfgVer(string value) {
      this.value = value;
    }

    public override string ToString() { return $"{nameof(CfgVer)}({value})"; }

    public bool Equals(CfgVer other) {
      return string.Equals(value, other.value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is CfgVer && Equals((CfgVer) obj);
    }

    public override int GetHashCode() {
      // A null value hashes to 0, which fits Equals treating two null strings as equal.
      return value != null ? value.GetHashCode() : 0;
    }

    public static bool operator ==(CfgVer left, CfgVer right) { return left.Equals(right); }
    public static bool operator !=(CfgVer left, CfgVer right) { return !left.Equals(right); }
  }
}
