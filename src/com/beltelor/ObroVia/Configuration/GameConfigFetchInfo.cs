using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Logger;
using System.Collections.Immutable;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Parser plus the candidate addresses the game config can be fetched from.
  /// </summary>
  public struct GameConfigFetchInfo<A> {
    public readonly ConfigParser<A> parser;
    public readonly ImmutableArray<string> urls;

    public GameConfigFetchInfo(ConfigParser<A> parser, ImmutableArray<string> urls) {
      this.parser = parser;
      this.urls = urls;
    }
  }

  /// <summary>
  /// Everything needed for one config fetch: the version, the game config source, the obroVia
  /// address list and a timeout in seconds.
  /// </summary>
  public struct ConfigInfo<A> {
    public readonly CfgVer version;
    public readonly GameConfigFetchInfo<A> game;
    public readonly ImmutableArray<string> obroVia;
    public readonly float fetchTimeoutS;

    public ConfigInfo(
      CfgVer version, GameConfigFetchInfo<A> game, 
      ImmutableArray<string> obroVia, float fetchTimeoutS
    ) {
      this.version = version;
      this.game = game;
      this.obroVia = obroVia;
      this.fetchTimeoutS = fetchTimeoutS;
    }
  }
}
