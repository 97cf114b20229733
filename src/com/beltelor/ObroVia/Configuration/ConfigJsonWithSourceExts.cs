using System.Text.Json;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia.Configuration {
  public static class ConfigJsonWithSourceExts {
    /// <summary>
    /// Reads the fetched JSON with the parser: JSON that is no object gives a ConfigApplyError, a
    /// failing read an ApplyInitError.
    /// </summary>
    public static Either<ApplyError, A> apply<A>(
      this ConfigJsonWithSource cfgSrc, ConfigParser<A> parser, ITiming timing
    ) {
      timing.openScope("parse json");
      var config = F.doTry(() => JsonDocument.Parse(cfgSrc.json).RootElement).toEither
        .mapLeft(e => new Config.ParsingError("", e.Message))
        .flatMapRight(json => Config.configParser.parse("", json));
      timing.closeScope();
      return config.fold(
        error => Either<ApplyError, A>.Left(new ConfigApplyError(error, cfgSrc.urls)),
        cfg => parser(cfg).fold(
          error => Either<ApplyError, A>.Left(new ApplyInitError(cfgSrc.urls, error)),
          Either<ApplyError, A>.Right
        )
      );
    }
  }
}
