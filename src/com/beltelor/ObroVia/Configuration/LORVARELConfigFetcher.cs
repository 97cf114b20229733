using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Fetches a config from its mirrors at once, asking for the config version and, when geocoding
  /// knows it, the player's country; the first mirror to answer wins.
  /// </summary>
  public class LORVARELConfigFetcher : ITLPConfigFetcher {
    public static readonly LORVARELConfigFetcher instance = new LORVARELConfigFetcher();
    LORVARELConfigFetcher() {}

    /// <summary>Why each mirror failed, in the order of the mirrors.</summary>
    public struct Failure {
      public readonly ImmutableArray<string> errors;

      public Failure(ImmutableArray<string> errors) {
        this.errors = errors;
      }

      public override string ToString() => $"{nameof(LORVARELConfigFetcher)}.{nameof(Failure)}({errors.asString(false)})";
    }

    public Future<Either<Failure, ConfigJsonWithSource>> fetch(
      CfgVer cfgVer, Option<GeocodeResult> geocodeOpt, Duration fetchTimeout, ImmutableArray<string> urls
    ) {
      var query = $"?version={Uri.EscapeDataString(cfgVer.value)}" +
        geocodeOpt.fold("", g => $"&country={Uri.EscapeDataString(g.countryCode)}");
      var futures = urls.Select(url =>
        ASync.wwwFuture(new WWW(url + query))
          .timeout(fetchTimeout, () => $"{url}: no answer in {fetchTimeout}")
          .map(e => e.flatMapRight(wwwE => wwwE.fold(
            err => Either<string, ConfigJsonWithSource>.Left($"{url}: {err}"),
            www => Either<string, ConfigJsonWithSource>.Right(new ConfigJsonWithSource(
              www.text, cfgVer, new Config.Urls(new Uri(www.url), new Uri(url))
            ))
          )))
      );
      return Future.firstOfSuccessfulCollect(futures, errs => new Failure(errs.ToImmutableArray()));
    }
  }

  /// <summary>
  /// For builds without remote configs: a fetch never completes.
  /// </summary>
  public class LORVARELConfigFetcherNoOp : ITLPConfigFetcher {
    public static readonly LORVARELConfigFetcherNoOp instance = new LORVARELConfigFetcherNoOp();
    LORVARELConfigFetcherNoOp() {}

    public Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> fetch(
      CfgVer cfgVer, Option<GeocodeResult> geocodeOpt, Duration fetchTimeout, ImmutableArray<string> urls
    ) => Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>>.unfulfilled;
  }
}
