using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Properties;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.RestClient;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Validation;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Services {
  public interface GeocodingError {
    string url { get; }
  }

  public interface ITLPGeocoder {
    /// <summary>
    /// Success and error both carry a URL: results come wrapped WithUrl, and GeocodingError exposes
    /// url.
    /// </summary>
    Future<Either<LORVARELGeocoder.Failure, WithUrl<GeocoderServiceResult>>> fetch(
      Duration timeout, ILog log
    );

    /// <summary>
    /// Resolves to a country code string, separately from fetch.
    /// </summary>
    Future<string> androidCountryCode { get; }
  }
}
