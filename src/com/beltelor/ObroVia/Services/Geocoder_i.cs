/*
 * Geocoder interface: fetch runs the lookup with a timeout and a logger and completes with a
 * failure or the service result tagged with its URL; the Android country code arrives separately
 * as its own future, and geocoding errors carry the URL they came from.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Services {
  public interface GeocodingError {
    string url { get; }
  }

  public interface ITLPGeocoder {
    Future<Either<LORVARELGeocoder.Failure, WithUrl<GeocoderServiceResult>>> fetch(
      Duration timeout, ILog log
    );

    Future<string> androidCountryCode { get; }
  }
}
