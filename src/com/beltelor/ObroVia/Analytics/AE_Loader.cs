/*
 * Analytics events for the loader's geocoding, geocode cache and config fetching steps. Each class
 * takes its data once in the constructor, keeps it in readonly fields, and renders it on demand as
 * a Google Analytics event, as Firebase parameters and as Flurry parameters. Some classes also
 * render Google Analytics timings. An empty Option marks a failed or timed-out step: it switches
 * the action or result label and drops any timing or duration value. Four of the classes, and the
 * config fetch's nested Data struct, define value equality over all their fields.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Event for background geocoding. successData is None when the lookup failed; Some carries the
  /// geocoding URL and how long it took.
  /// </summary>
  public class AE_Loader_GeocodingInBackground : IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent, IFlurryEvent {
    public readonly Option<Data> successData;

    public string eventName => "loader_geocoding_in_background";

    public AE_Loader_GeocodingInBackground(Option<Data> successData) { this.successData = successData; }

    GAEvent IConvertableToGAEvent.toGA() {
      // The action is "failure" with a null label when there is no data, or "success" with the URL
      // as the label.
      return new GAEvent(eventName, successData.fold("failure", "success"), successData.fold((string) null, _ => _.url));
    }

    /// <summary>
    /// A timing is only reported on success: Some yields one GATiming in milliseconds, and None
    /// yields an empty sequence through asEnum.
    /// </summary>
    IEnumerable<GATiming> IConvertableToGATimings.toGA() => 
      successData.map(data => new GATiming(eventName, "success", data.duration.millis)).asEnum();

    public struct Data {
      public readonly string url;
      public readonly Duration duration;

      public Data(string url, Duration duration) {
        this.url = url;
        this.duration = duration;
      }
    }

    /// <summary>
    /// On failure this returns FirebaseEvent.emptyParamsDoNotMutate instead of a fresh dictionary.
    /// On success it builds a new dictionary holding the url and the duration in milliseconds.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => successData.fold(
      fail: FirebaseEvent.emptyParamsDoNotMutate,
      succ: data => FirebaseEvent.createEmptyParams()
        .addAnd("url", data.url.firebaseParam())
        .addAnd("duration", FirebaseEvent.param(data.duration.millis))
    );

    /// <summary>
    /// Flurry parameters are plain strings, so the duration is written as its millisecond count
    /// through ToString.
    /// </summary>
    public IDictionary<string, string> flurryParams() => successData.fold(
      fail: FlurryEvent.emptyParamsDoNotMutate,
      succ: data => FlurryEvent.createEmptyParams().addAnd("url", data.url)
        .addAnd("duration", data.duration.millis.ToString())
    );
  }

  /// <summary>
  /// Event for foreground geocoding. cached says whether a cached result was present, and
  /// successTime is None when geocoding timed out.
  /// </summary>
  public class AE_Loader_GeocodingInForeground : IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent, IFlurryEvent, IEquatable<AE_Loader_GeocodingInForeground> {
    public readonly bool cached;
    public readonly Option<Duration> successTime;

    public string eventName => "loader_geocoding_in_foreground";

    public AE_Loader_GeocodingInForeground(bool cached, Option<Duration> successTime) {
      this.cached = cached;
      this.successTime = successTime;
    }

    public override string ToString() =>
      $"{nameof(AE_Loader_GeocodingInForeground)}[" +
      $"{nameof(cached)}: {cached}, " +
      $"{nameof(successTime)}: {successTime}" +
      "]";

    public bool Equals(AE_Loader_GeocodingInForeground other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both fields take part in equality, matching the fields mixed into GetHashCode.
      return cached == other.cached && successTime.Equals(other.successTime);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_Loader_GeocodingInForeground) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // The multiply-and-xor mixes the two hashes. unchecked lets the product wrap instead of
        // throwing on overflow.
        return (cached.GetHashCode() * 397) ^ successTime.GetHashCode();
      }
    }

    public static bool operator ==(AE_Loader_GeocodingInForeground left, AE_Loader_GeocodingInForeground right) {
      // The static object.Equals handles null on either side before it calls the overridden
      // Equals.
      return Equals(left, right);
    }

    public static bool operator !=(AE_Loader_GeocodingInForeground left, AE_Loader_GeocodingInForeground right) {
      return !Equals(left, right);
    }

    const string GA_ACTION_UPDATED = "geocoding-updated";
    /// <summary>
    /// One label is shared by the event and the timing, so both report the same cache state.
    /// </summary>
    string gaLabel => cached ? "cached" : "empty-cache";

    IEnumerable<GATiming> IConvertableToGATimings.toGA() =>
      successTime.map(time => new GATiming(eventName, GA_ACTION_UPDATED, time.millis, label: gaLabel)).asEnum();

    /// <summary>
    /// The action is "geocoding-updated" when a time exists and "geocoding-timed-out" otherwise.
    /// </summary>
    GAEvent IConvertableToGAEvent.toGA() =>
      new GAEvent(eventName, successTime.fold("geocoding-timed-out", _ => GA_ACTION_UPDATED), gaLabel);

    /// <summary>
    /// "cached" is always present, while success_time is only added when successTime is Some. For
    /// example, cached true with no time gives just cached = "True".
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("cached", cached.ToString().firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addOptAnd("success_time", successTime.map(a => FirebaseEvent.param(a.millis)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("cached", cached.ToString())
        .addOptAnd("success_time", successTime.map(a => a.millis.ToString()));
  }

  /// <summary>
  /// Event for a geocode cache write. All reported values come from the wrapped GeocodeResult, and
  /// equality is by that result alone.
  /// </summary>
  public class AE_Loader_GeocodeCacheUpdate : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, IEquatable<AE_Loader_GeocodeCacheUpdate> {
    public readonly GeocodeResult result;

    public string eventName => "loader_geocode_cache_update";

    public AE_Loader_GeocodeCacheUpdate(GeocodeResult result) { this.result = result; }

    public bool Equals(AE_Loader_GeocodeCacheUpdate other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return result.Equals(other.result);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_Loader_GeocodeCacheUpdate) obj);
    }

    public override int GetHashCode() => result.GetHashCode();

    public static bool operator ==(AE_Loader_GeocodeCacheUpdate left, AE_Loader_GeocodeCacheUpdate right) {
      return Equals(left, right);
    }

    public static bool operator !=(AE_Loader_GeocodeCacheUpdate left, AE_Loader_GeocodeCacheUpdate right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// The action is the source enum's name, and the label is the country code.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, result.source.ToString(), result.countryCode);

    /// <summary>
    /// zip_code is only added when the result's zipCode.value is Some.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("source", result.source.ToString().firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("country_code", result.countryCode.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addOptAnd("zip_code", result.zipCode.value.map(a => a.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("source", result.source.ToString()).addAnd("country_code", result.countryCode)
        .addOptAnd("zip_code", result.zipCode.value);
  }

  /// <summary>
  /// Event for a background config fetch. result is None on failure; Some carries the host the
  /// config came from and the fetch time.
  /// </summary>
  public class AE_Loader_ConfigFetchInBackground : IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent, IFlurryEvent, IEquatable<AE_Loader_ConfigFetchInBackground> {
    public readonly string configName;
    public readonly Option<Data> result;

    public string eventName => "loader_config_fetch_in_background";

    public AE_Loader_ConfigFetchInBackground(string configName, Option<Data> result) {
      this.configName = configName;
      this.result = result;
    }

    public bool Equals(AE_Loader_ConfigFetchInBackground other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return string.Equals(configName, other.configName) && result.Equals(other.result);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_Loader_ConfigFetchInBackground) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // A null configName hashes as 0, so hashing never throws on it.
        return ((configName != null ? configName.GetHashCode() : 0) * 397) ^ result.GetHashCode();
      }
    }

    public static bool operator ==(AE_Loader_ConfigFetchInBackground left, AE_Loader_ConfigFetchInBackground right) {
      return Equals(left, right);
    }

    public static bool operator !=(AE_Loader_ConfigFetchInBackground left, AE_Loader_ConfigFetchInBackground right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// This value is shared by GA, Firebase and Flurry: "failed" when there is no result, otherwise
    /// the URL host.
    /// </summary>
    string fetchedFrom => result.fold("failed", _ => _.urlHost);

    GAEvent IConvertableToGAEvent.toGA() => new GAEvent(eventName, configName, fetchedFrom);

    /// <summary>
    /// A timing exists only for a successful fetch, and it uses the config name as its action.
    /// </summary>
    IEnumerable<GATiming> IConvertableToGATimings.toGA() => result.map(a =>
      new GATiming(eventName, configName, a.time.millis)
    ).asEnum();

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("config_name", configName.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("fetched_from", fetchedFrom.firebaseParam())
        .addOptAnd("time", result.map(a => FirebaseEvent.param(a.time.millis)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("config_name", configName).addAnd("fetched_from", fetchedFrom)
        .addOptAnd("time", result.map(a => a.time.millis.ToString()));

    /// <summary>
    /// Successful fetch details. Equality compares the host string and the duration, in line with
    /// GetHashCode.
    /// </summary>
    public struct Data : IEquatable<Data> {
      public readonly string urlHost;
      public readonly Duration time;

      public Data(string urlHost, Duration time) {
        this.urlHost = urlHost;
        this.time = time;
      }

      public bool Equals(Data other) {
        return string.Equals(urlHost, other.urlHost) && time.Equals(other.time);
      }

      public override bool Equals(object obj) {
        if (obj == null) return false;
        // Only a boxed Data matches, so objects of any other type compare unequal.
        return obj is Data && Equals((Data) obj);
      }

      public override int GetHashCode() {
        unchecked {
          return ((urlHost != null ? urlHost.GetHashCode() : 0) * 397) ^ time.GetHashCode();
        }
      }

      public static bool operator ==(Data left, Data right) {
        return left.Equals(right);
      }

      public static bool operator !=(Data left, Data right) {
        return !left.Equals(right);
      }
    }
  }

  /// <summary>
  /// Event for the state of a named config. result is None on timeout, Left on a fetch failure and
  /// Right with the JSON on success.
  /// </summary>
  public class AE_Loader_ReportConfigState : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string configName;
    public readonly Option<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> result;
    public readonly bool cached;

    public string eventName => "loader_report_config_state";

    public AE_Loader_ReportConfigState(
      string configName, Option<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> result,
      bool cached
    ) {
      this.configName = configName;
      this.result = result;
      this.cached = cached;
    }
    /// <summary>
    /// This maps the three states to "timeout", "failure" or "success".
    /// </summary>
    string resultStr => result.fold("timeout", _ => _.fold(failure => "failure", json => "success"));

    public GAEvent toGA() =>
      new GAEvent(eventName, resultStr + (cached ? "-has-cached" : "-not-cached"), configName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("config_name", configName.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("result", resultStr.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("cached", cached.ToString().firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("config_name", configName).addAnd("result", resultStr).addAnd("cached", cached.ToString());
  }

  /// <summary>
  /// Event for initialising the ObroVia config, reporting only whether a cached copy existed.
  /// </summary>
  public class AE_Loader_InitCfg_ObroVia : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly bool cached;

    public string eventName => "loader_init_cfg_obrovia";

    public AE_Loader_InitCfg_ObroVia(bool cached) { this.cached = cached; }

    /// <summary>
    /// Only the label is given, as "has-cached" or "not-cached".
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, label: cached ? "has-cached" : "not-cached");

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("cached", cached.ToString().firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("cached", cached.ToString());
  }
}
