/*
 * Fetches a geocoding CSV from a URL under a timeout and turns it into either a
 * GeocoderServiceResult or a GeocodingError. geocode starts a WWW request, maps transport failures
 * to GeocodingWWWError and passes response bodies to parseResponse, whose failures become
 * GeocodingInvalidContent; if the timeout elapses first the result is a GeocodingExpired. Every
 * error type carries the URL for reporting.
 */
using System;
using System.Text.RegularExpressions;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Services {
  public class GeocodingWWWError : GeocodingError {
    public readonly WWWError error;
    public string url => error.www.url;
    public GeocodingWWWError(WWWError error) {
      this.error = error;
    }
    public override string ToString() {
      return $"{GetType().Name}[url: {url}, error: {error}]";
    }
  }
  public class GeocodingExpired : GeocodingError {
    public string url { get; }
    public readonly Duration timeout;
    public GeocodingExpired(string url, Duration timeout) {
      this.url = url;
      this.timeout = timeout;
    }
    public override string ToString() {
      return $"{GetType().Name}[{url}, {timeout}]";
    }
  }
  public class GeocodingInvalidContent : GeocodingError, IEquatable<GeocodingInvalidContent> {
    public string url { get; }
    public readonly string text;
    public GeocodingInvalidContent(string url, string text) {
      this.url = url;
      this.text = text;
    }
    public bool Equals(GeocodingInvalidContent other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return string.Equals(text, other.text) && string.Equals(url, other.url);
    }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((GeocodingInvalidContent) obj);
    }
    public override int GetHashCode() {
      unchecked {
        // Hashes the same two fields Equals compares, treating a null field as 0, so equal
        // instances share a hash.
        return ((text != null ? text.GetHashCode() : 0) * 397) ^ (url != null ? url.GetHashCode() : 0);
      }
    }
    public static bool operator ==(GeocodingInvalidContent left, GeocodingInvalidContent right) {
      return Equals(left, right);
    }
    public static bool operator !=(GeocodingInvalidContent left, GeocodingInvalidContent right) {
      return !Equals(left, right);
    }
    public override string ToString() {
      return $"{GetType().Name}[url: {url}, text: {text}]";
    }
  }
  public static class Geocoder {
    public static readonly Regex ipAddr = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
    public static Future<Either<GeocodingError, GeocoderServiceResult>> geocode(
      string geocodingUrl, Duration geocodingTimeout
    ) {
      // Both WWW outcomes are folded into one Either here, so the timeout below only has to add
      // its own Left case.
      var wwwF = ASync.wwwFuture(new WWW(geocodingUrl))
        .map(wwwE =>
          wwwE.fold(
            err => Either<GeocodingError, GeocoderServiceResult>.Left(new GeocodingWWWError(err)),
            www => parseResponse(geocodingUrl, www.text).mapLeft(a => (GeocodingError) a)
          )
        );
      // The timeout wraps the result in an outer Either whose Left is GeocodingExpired; flatten
      // merges it with the inner Either so callers see one error type.
      return wwwF.timeout<Either<GeocodingError, GeocoderServiceResult>, GeocodingError>(
        geocodingTimeout,
        () => new GeocodingExpired(geocodingUrl, geocodingTimeout)
      ).map(e => e.flatten());
    }

    public static Either<GeocodingInvalidContent, GeocoderServiceResult> parseResponse(string url, string text) {
      var pieces = text.Replace("\"", "").Split(',');
      // These loops run over Options: the body is reached only when field 0 exists and matches
      // ipAddr and fields 1 and 6 exist; otherwise control falls through to the Left. The country
      // becomes lower case (US to us) and a blank zip becomes None.
      foreach (var ipAddress in pieces.get(0).filter(ipAddr.IsMatch)) {
        foreach (var country in pieces.get(1)) {
          foreach (var zipCode in pieces.get(6)) {
            return Either<GeocodingInvalidContent, GeocoderServiceResult>.Right(
              new GeocoderServiceResult(ipAddress, country.ToLower(), zipCode.Trim().nonEmptyOpt())
            );
          }
        }
      }
      return Either<GeocodingInvalidContent, GeocoderServiceResult>.Left(
        new GeocodingInvalidContent(url, text)
      );
    }
  }
}
