/*
 * Fetches ObroVia's own config through any ITLPConfigFetcher and always passes
 * LORVARELConfig.cfgVer as the version.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// The arguments are passed to fetch in its own order: version, geocode, timeout, then URLs.
  /// </summary>
  public static class ITLPConfigFetcherExts {
    /// <summary>Fetches ObroVia's own config, of the version the library reads.</summary>
    public static Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> fetchObroViaCfg(
      this ITLPConfigFetcher fetcher, Duration fetchTimeout, ImmutableArray<string> urls,
      Option<GeocodeResult> geocodeOpt
    ) => fetcher.fetch(LORVARELConfig.cfgVer, geocodeOpt, fetchTimeout, urls);
  }
}
