/*
 * Holds the settings that every game shares (the rate-us delay, the play button's place, the
 * general banner and offerwall settings, and when the init steps run) and builds them from a
 * configuration block. The parser is made of smaller parsers: one for screen names, one generic
 * parser for enum names, one for offerwall options and one for the "general" block. The screen
 * parser is public and is used by other configuration parsers as well. The "general" block goes
 * through its own parser via cfg.get. The rate-us, play button and init blocks are read inline
 * from sub-configs.
 */
using System;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>
  /// The part of the configuration that every game shares.
  /// </summary>
  public class GameConfigCommon {
    public readonly RateUsData rateUs;
    public readonly PlayButtonPosNew playButtonPosNew;
    public readonly GeneralGameSettings general;
    public readonly InitGameSettings init;

    public GameConfigCommon(
      RateUsData rateUs, PlayButtonPosNew playButtonPosNew, GeneralGameSettings general, InitGameSettings init
    ) {
      this.rateUs = rateUs;
      this.playButtonPosNew = playButtonPosNew;
      this.general = general;
      this.init = init;
    }

    public override string ToString() =>
      $"{nameof(GameConfigCommon)}[{nameof(rateUs)}: {rateUs}, {nameof(playButtonPosNew)}: {playButtonPosNew}, " +
      $"{nameof(general)}: {general}, {nameof(init)}: {init}]";

    /// <summary>Screens are named as their objects are, e.g. "Car Select".</summary>
    public static readonly Config.Parser<ScreensEnum> screenParser =
      Config.stringParser.flatMap((path, s) => s.parseScreensEnum());

    /// <summary>
    /// Matches the string against the enum's member names with Enum.TryParse; any string it can't
    /// parse gives none, which fails the parse.
    /// </summary>
    static Config.Parser<E> enumParser<E>() where E : struct, Enum =>
      Config.stringParser.flatMap((path, s) => Enum.TryParse(s, out E e) ? F.some(e) : F.none<E>());

    /// <summary>
    /// Per screen: the banned-ad-networks map goes from an ad network name to a BanMode, and
    /// offerwall-vs-banner is one enum value.
    /// </summary>
    static readonly Config.Parser<ShowOfferwallScreenOpts> showOfferwallScreenOptsParser =
      Config.configParser.flatMapTry((path, cfg) => new ShowOfferwallScreenOpts(
        bannedAdNetworks: cfg.get(
          "banned-ad-networks",
          Config.dictParser(AdNetworkNames.cfgParser, enumParser<ShowOfferwallScreenOpts.BanMode>())
        ),
        offerwallVsBanner: cfg.get("offerwall-vs-banner", enumParser<ShowOfferwallScreenOpts.OfferwallVsBanner>())
      ));

    /// <summary>
    /// show-offerwall-screens maps each screen to its own offerwall options, so the bans can differ
    /// from screen to screen.
    /// </summary>
    static readonly Config.Parser<GeneralGameSettings> generalParser =
      Config.configParser.flatMapTry((path, cfg) => new GeneralGameSettings(
        alwaysRefreshBanner: cfg.getBool("always-refresh-banner"),
        showBannerScreens: cfg.get("show-banner-screens", Config.immutableArrayParser(screenParser)),
        showOfferwallScreens: cfg.get(
          "show-offerwall-screens", Config.dictParser(screenParser, showOfferwallScreenOptsParser)
        ),
        startScreenMoreGamesEnabled: cfg.getBool("start-screen-more-games-enabled"),
        startScreenRateUsEnabled: cfg.getBool("start-screen-rate-us-enabled")
      ));

    /// <summary>
    /// Reads the blocks "rate-us", "play-button-pos-new", "general" and "init"; each of their keys
    /// is required.
    /// </summary>
    public static readonly Config.Parser<GameConfigCommon> parser =
      Config.configParser.flatMapTry((path, cfg) => {
        // These sub-blocks are read key by key below, while "general" is handed whole to
        // generalParser.
        var rateUs = cfg.getSubConfig("rate-us");
        var playButton = cfg.getSubConfig("play-button-pos-new");
        var init = cfg.getSubConfig("init");
        // delay-seconds is a whole number of seconds turned into a Duration; the init thresholds
        // are read as unsigned level-load counts.
        return new GameConfigCommon(
          rateUs: new RateUsData(Duration.fromSeconds(rateUs.getInt("delay-seconds"))),
          playButtonPosNew: new PlayButtonPosNew(
            right: playButton.getFloat("right"), top: playButton.getFloat("top"), scale: playButton.getFloat("scale")
          ),
          general: cfg.get("general", generalParser),
          init: new InitGameSettings(
            initTlpConfigAtNthLevelLoad: init.get("init-tlp-config-at-nth-level-load", Config.uintParser),
            initTlpAdsAtNthLevelLoad: init.get("init-tlp-ads-at-nth-level-load", Config.uintParser)
          )
        );
      });
  }
}
