/*
 * Tests that FKRsGameConfig's parser turns the game's JSON config into typed settings and, for a
 * bad value, gives the dotted path of that value. One full config is parsed whole. Each bad case
 * starts from the same text, removes or replaces one key through System.Text.Json's mutable nodes,
 * and serializes it again before parsing. No engine state is used, so the class does not derive
 * from EngineTest.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  public class ConfigTests {
    /// <summary>
    /// Keys are kebab-case, and screens and ad networks are named by their display texts, such as
    /// 'Car Select Forwarder' or 'admob'; the parser maps these to enum values.
    /// </summary>
    const string fullConfig = @"{
      ""tilt-buttons-enabled"": true,
      ""rate-us"": { ""delay-seconds"": 90 },
      ""play-button-pos-new"": { ""right"": 12.5, ""top"": 30, ""scale"": 1.25 },
      ""general"": {
        ""always-refresh-banner"": true,
        ""show-banner-screens"": [""Start"", ""Car Select Forwarder""],
        ""show-offerwall-screens"": {
          ""Level Select"": {
            ""banned-ad-networks"": { ""admob"": ""GameHandled"", ""greedygame"": ""Both"" },
            ""offerwall-vs-banner"": ""PreferOfferwall""
          }
        },
        ""start-screen-more-games-enabled"": false,
        ""start-screen-rate-us-enabled"": true
      },
      ""init"": { ""init-tlp-config-at-nth-level-load"": 3, ""init-tlp-ads-at-nth-level-load"": 5 },
      ""car-select"": {
        ""wrap-carousel-around"": true, ""selected-page-items-scale"": 1.2,
        ""adjacent-to-selected-page-items-scale"": 0.9, ""other-pages-items-scale"": 0.7,
        ""space-between-selected-and-adjacent-pages"": 40, ""space-between-other-pages"": 20,
        ""items-per-page"": 3
      },
      ""general-kids"": { ""world-unlock-duration"": 600, ""day-unlocks"": true },
      ""coins"": {
        ""lottery"": { ""box-price"": 250, ""additional-car-price"": 100 },
        ""world-coin-price"": 1500,
        ""screens-to-show-buy-box"": [""World Select""]
      },
      ""level-finish-rewards"": {
        ""base-car-winning-chance"": 0.25, ""guaranteed-car-winning-after"": [3, 7],
        ""coins-per-unit"": 0.5, ""random-bar"": { ""from"": -0.1, ""to"": 0.3 }
      }
    }";

    /// <summary>
    /// The first argument is given empty; the error paths checked below begin at the top-level key.
    /// </summary>
    static Either<Config.ParsingError, FKRsGameConfig> parse(string json) =>
      FKRsGameConfig.parser.parse("", JsonDocument.Parse(json).RootElement);

    [Fact]
    public void aFullConfigParsesIntoTheValuesGiven() {
      var cfg = parse(fullConfig).rightValue.get;

      Assert.True(cfg.tiltControlSettings.enabled);
      // delay-seconds of 90 becomes a delay of 90000 milliseconds.
      Assert.Equal(90000, cfg.rateUs.delayTime.millis);
      Assert.Equal(12.5f, cfg.playButtonPosNew.right);
      Assert.Equal(1.25f, cfg.playButtonPosNew.scale);
      Assert.True(cfg.general.alwaysRefreshBanner);
      // 'Car Select Forwarder' in the JSON names the CarSelect screen.
      Assert.Equal(new[] { ScreensEnum.Start, ScreensEnum.CarSelect }, cfg.general.showBannerScreens);
      var offerwall = cfg.general.showOfferwallScreens[ScreensEnum.LevelSelect];
      Assert.Equal(ShowOfferwallScreenOpts.OfferwallVsBanner.PreferOfferwall, offerwall.offerwallVsBanner);
      Assert.Equal(ShowOfferwallScreenOpts.BanMode.GameHandled, offerwall.bannedAdNetworks[AdNetwork.AdMob]);
      Assert.Equal(ShowOfferwallScreenOpts.BanMode.Both, offerwall.bannedAdNetworks[AdNetwork.GreedyGame]);
      Assert.False(cfg.general.startScreenMoreGamesEnabled);
      // Load counts are read as unsigned numbers, hence 3u and 5u.
      Assert.Equal(3u, cfg.init.initTLPConfigAtNthLevelLoad);
      Assert.Equal(5u, cfg.init.initTLPAdsAtNthLevelLoad);

      Assert.Equal(3u, cfg.carSelectCfg.itemsPerPage);
      Assert.Equal(40, cfg.carSelectCfg.spaceBetweenSelectedAndAdjacentPages);
      Assert.Equal(0.9f, cfg.carSelectCfg.adjacentToSelectedPageItemsScale);
      Assert.Equal(600f, cfg.generalKids.worldUnlockDuration);
      Assert.True(cfg.generalKids.dayUnlocks);
      Assert.Equal(250, cfg.coins.lottery.boxPrice);
      Assert.Equal(1500, cfg.coins.worldCoinPrice);
      Assert.Equal(new[] { ScreensEnum.WorldSelect }, cfg.coins.screensToShowBuyBox);
      // guaranteed-car-winning-after is a list of unsigned counts, kept in order.
      Assert.Equal(new[] { 3u, 7u }, cfg.levelFinishSettings.guaranteedCarWinningAfter);
      Assert.Equal(-0.1f, cfg.levelFinishSettings.randomBar.from);
      Assert.Equal(0.3f, cfg.levelFinishSettings.randomBar.to);
    }

    /// <summary>
    /// Each row gives the block (null for the root), the key, the JSON that replaces its value
    /// (null removes the key) and the path expected: a missing bool, a string for a count, a
    /// fraction for a whole price, an unknown screen at list index 0, and a number for a bool.
    /// </summary>
    [Theory]
    [InlineData("general-kids", "day-unlocks", null, "general-kids.day-unlocks")]
    [InlineData("car-select", "items-per-page", "\"three\"", "car-select.items-per-page")]
    [InlineData("coins", "world-coin-price", "12.5", "coins.world-coin-price")]
    [InlineData("general", "show-banner-screens", "[\"No Such Screen\"]", "general.show-banner-screens[0]")]
    [InlineData(null, "tilt-buttons-enabled", "1", "tilt-buttons-enabled")]
    public void aMissingOrWronglyTypedValueGivesTheParseError(
      string block, string key, string valueJson, string errorPath
    ) {
      // Only one key changes while the rest of the full config stays valid, so the error can come
      // only from that key.
      var root = JsonNode.Parse(fullConfig).AsObject();
      var parent = block == null ? root : root[block].AsObject();
      if (valueJson == null) parent.Remove(key);
      else parent[key] = JsonNode.Parse(valueJson);

      // leftValue holds the ParsingError a failed parse gives.
      var error = parse(root.ToJsonString()).leftValue.get;

      Assert.Equal(errorPath, error.path);
    }
  }
}
