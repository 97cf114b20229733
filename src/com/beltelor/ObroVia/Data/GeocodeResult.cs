/*
 * Holds geocoding results. GeocodeResult records which source answered, a country code and a zip
 * code as a future. GeocoderServiceResult holds a service reply with IP, country code and an
 * optional zip code. Its toGeocodeResult converts that reply into a GeocodeResult tagged Service.
 * Both are structs whose equality and hash combine every field.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Data {
  public struct GeocodeResult : IEquatable<GeocodeResult> {
    public enum Source { Android, Service, Cache }

    public readonly Source source;
    public readonly string countryCode;
    /// <summary>
    /// A future, so a result can carry its country code while the zip code is still pending.
    /// </summary>
    public readonly Future<string> zipCode;

    public GeocodeResult(Source source, string countryCode, Future<string> zipCode) {
      this.source = source;
      this.countryCode = countryCode;
      this.zipCode = zipCode;
    }

    public bool Equals(GeocodeResult other) {
      return source == other.source 
        && string.Equals(countryCode, other.countryCode) 
        && zipCode == other.zipCode;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is GeocodeResult && Equals((GeocodeResult) obj);
    }

    public override int GetHashCode() {
      // Unchecked, so multiplying by 397 wraps on overflow instead of throwing; a null countryCode
      // adds 0 to the mix.
      unchecked {
        var hashCode = (int) source;
        hashCode = (hashCode * 397) ^ (countryCode != null ? countryCode.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ zipCode.GetHashCode();
        return hashCode;
      }
    }

    public static bool operator ==(GeocodeResult left, GeocodeResult right) { return left.Equals(right); }
    public static bool operator !=(GeocodeResult left, GeocodeResult right) { return !left.Equals(right); }

    public override string ToString() {
      return 
        $"{nameof(GeocodeResult)}[" +
        $"{nameof(source)}={source}, " +
        $"{nameof(countryCode)}={countryCode}, " +
        $"{nameof(zipCode)}={zipCode}" +
        "]";
    }
  }

  public struct GeocoderServiceResult : IEquatable<GeocoderServiceResult> {
    public readonly string ip;
    public readonly string countryCode;
    /// <summary>
    /// None when the service reply has no zip code.
    /// </summary>
    public readonly Option<string> zipCode;

    public bool Equals(GeocoderServiceResult other) {
      return string.Equals(ip, other.ip) 
        && string.Equals(countryCode, other.countryCode) 
        && zipCode.Equals(other.zipCode);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is GeocoderServiceResult && Equals((GeocoderServiceResult) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // A null ip starts the hash at 0, matching string.Equals treating two nulls as equal.
        var hashCode = ip != null ? ip.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (countryCode != null ? countryCode.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ zipCode.GetHashCode();
        return hashCode;
      }
    }

    public static bool operator ==(GeocoderServiceResult left, GeocoderServiceResult right) { return left.Equals(right); }
    public static bool operator !=(GeocoderServiceResult left, GeocoderServiceResult right) { return !left.Equals(right); }

    public GeocoderServiceResult(string ip, string countryCode, Option<string> zipCode) {
      this.ip = ip;
      this.countryCode = countryCode;
      this.zipCode = zipCode;
    }

    public GeocodeResult toGeocodeResult {
      get {
        // The optional zip code becomes a future through toFuture, and the source is always
        // Service regardless of the reply's contents.
        return new GeocodeResult(
          GeocodeResult.Source.Service, countryCode, zipCode.toFuture()
        );
      }
    }

    public override string ToString() {
      return 
        $"{nameof(GeocoderServiceResult)}[" +
        $"{nameof(ip)}={ip}, " +
        $"{nameof(countryCode)}={countryCode}, " +
        $"{nameof(zipCode)}={zipCode}" +
        "]";
    }
  }
}
