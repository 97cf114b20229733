/*
 * Geocodes the device by querying three numbered endpoints in parallel and taking the first
 * successful answer, gathering the errors into a Failure otherwise. It also stores the last
 * GeocodeResult in player prefs and exposes a country code taken from the Android telephony
 * manager, falling back to the country of the last known location.
 */
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Random = UnityEngine.Random;
using static com.beltelor.TLPLib.Concurrent.Future;

namespace com.beltelor.ObroVia.Services {
  // Singleton.
  public class LORVARELGeocoder : ITLPGeocoder {
    /// <summary>
    /// Stored as "countryCode|zip", so us with no zip saves as "us|" and loads back as a
    /// Cache-sourced result with country us and no zip; an empty value is stored as the CACHE_NONE
    /// string.
    /// </summary>
    public static readonly PrefVal<Option<GeocodeResult>> cache =
      PrefVal.player.custom(
        "lorvarel-geocoder-cache-v3",
        F.none<GeocodeResult>(),
        rOpt => rOpt.fold(CACHE_NONE, r => $"{r.countryCode}|{r.zipCode.value.getOrElse("")}"),
        s => {
          // The outer Some marks a successful parse; the inner Option is the cached value, here
          // empty.
          if (s == CACHE_NONE) return F.none<GeocodeResult>().some();
          var parts = s.Split('|');
          return new GeocodeResult(
            GeocodeResult.Source.Cache, parts[0], parts[1].nonEmptyOpt().toFuture()
          ).some().some();
        }
      );

    public static readonly ITLPGeocoder instance = new LORVARELGeocoder();

    /// <summary>
    /// idx runs from 0 to 2, giving hosts 1, 2 and 3.
    /// </summary>
    private static readonly string[] geocodingUrls = F.arrayFill(
      3, idx => $"http://{idx+1}.geo.geocoding.example/csv"
    );

    public struct Failure {
      public readonly ImmutableArray<GeocodingError> errors;

      public Failure(ImmutableArray<GeocodingError> errors) {
        this.errors = errors;
      }

      public override string ToString() => $"{nameof(LORVARELGeocoder)}.{nameof(Failure)}({errors.asString()})";
    }

    const string CACHE_NONE = "none";

    private LORVARELGeocoder() {
      // Off Android this future never completes; on Android a phone ISO country is used directly,
      // otherwise the bridge's location-based country code is tried.
      androidCountryCode = Application.platform != RuntimePlatform.Android
        ? Future<string>.unfulfilled
        : AndroidActivity.current.telephonyManager.phoneCountryIso.fold(() =>
          LORVARELBridge.countryCodeFromLastKnownLocation.flatMap(countryCodeE => countryCodeE.rightValue.flatten().toFuture()),
          Future.successful
        );
    }

    public Future<string> androidCountryCode { get; }

    public Future<Either<Failure, WithUrl<GeocoderServiceResult>>> fetch(
      Duration timeout, ILog log
    ) {
      if (log.isDebug())
        log.debug($"{GetType().Name}#{nameof(fetch)}({timeout})");
      var futures =
        geocodingUrls.Select(
          geocodingUrl => {
            var geocodeF = Geocoder.geocode(geocodingUrl, timeout).map(
              eitherE => eitherE.mapRight(result => WithUrl.a(result, geocodingUrl))
            );
            if (log.isDebug())
              geocodeF.onComplete(eitherE => log.debug(
                $"{GetType().Name}: geocoding from '{geocodingUrl}' complete: {eitherE}"
              ));
            return geocodeF;
          }
        );
      // Each endpoint's future already carries its URL, so a successful result tells which
      // endpoint answered; the collected errors become the Failure.
      var collected = firstOfSuccessfulCollect(futures, a => a.ToImmutableArray());
      return collected.map(eitherE => eitherE.mapLeft(errs => new Failure(errs)));
    }
  }
}
