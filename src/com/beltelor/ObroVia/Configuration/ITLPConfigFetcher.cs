/*
 * Fetches config JSON with its source for a config version, an optional geocode result and a
 * timeout from the given URLs, completing with a failure or the config.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using TimeoutException = System.TimeoutException;

namespace com.beltelor.ObroVia.Configuration {
  public interface ITLPConfigFetcher {
    /// <summary>
    /// Marked Pure, so the analyzer flags callers that ignore the returned future.
    /// </summary>
    [Pure]
    Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> fetch(
      CfgVer cfgVer, Option<GeocodeResult> geocodeOpt, Duration fetchTimeout,
      ImmutableArray<string /* Url */> urls
    );
  }
}
