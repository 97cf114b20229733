/*
 * Represents a Google Analytics custom dimension as an index paired with a string value. Two
 * instances are equal when both fields match, so equal pairs also match in sets, in dictionary
 * keys and under ==.
 */
using System;
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public class GADimension : IDimension, IEquatable<GADimension> {
    public readonly string value;

    public GADimension(uint index, string value) {
      this.index = index;
      this.value = value;
    }

    public uint index { get; }

    public bool Equals(GADimension other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return index == other.index && string.Equals(value, other.value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The runtime types must match exactly, so an instance of a subclass never equals a
      // GADimension even when its fields are the same.
      if (obj.GetType() != this.GetType()) return false;
      return Equals((GADimension) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // unchecked lets the product wrap on overflow instead of throwing. For example, index 1
        // and value "a" give 397 XOR the hash of "a".
        return (((int) index * 397) ^ value.GetHashCode());
      }
    }

    public static bool operator ==(GADimension left, GADimension right) {
      return Equals(left, right);
    }

    public static bool operator !=(GADimension left, GADimension right) {
      return !Equals(left, right);
    }

    public override string ToString() {
      return $"{nameof(GADimension)}[" +
        $"{nameof(index)}: {index}, " +
        $"{nameof(value)}: {value}" +
        $"]";
    }
  }
}
