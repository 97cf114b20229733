/*
 * Holds the FKRs game's own settings (the car select carousel, the kids' world unlocks, coin
 * prices and level finish rewards) and builds them from a configuration block through the static
 * parser. The parser first takes the sub-blocks it needs, then reads each key into the matching
 * settings constructor, so the result is put together in one step. The fields are readonly and set
 * only by the constructor. The buy-box screens are read with GameConfigCommon.screenParser, so
 * they are named the way that parser expects.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  /// <summary>
  /// The FKRs game's own part of the configuration.
  /// </summary>
  public class FKRsGameCfgData {
    /// <summary>
    /// Each of the four settings is readonly and set once, by the constructor.
    /// </summary>
    public readonly CarSelectCfg carSelectCfg;
    public readonly GeneralGameSettingsKids generalKids;
    public readonly CoinsSettings coins;
    public readonly LevelFinishRewards levelFinishSettings;

    /// <summary>
    /// Stores the arguments as given, with no checks of its own; the parser is where values come
    /// from.
    /// </summary>
    public FKRsGameCfgData(
      CarSelectCfg carSelectCfg, GeneralGameSettingsKids generalKids, CoinsSettings coins,
      LevelFinishRewards levelFinishSettings
    ) {
      this.carSelectCfg = carSelectCfg;
      this.generalKids = generalKids;
      this.coins = coins;
      this.levelFinishSettings = levelFinishSettings;
    }

    /// <summary>
    /// Lists all four settings by name, e.g. for logging the loaded configuration.
    /// </summary>
    public override string ToString() =>
      $"{nameof(FKRsGameCfgData)}[{nameof(carSelectCfg)}: {carSelectCfg}, {nameof(generalKids)}: {generalKids}, " +
      $"{nameof(coins)}: {coins}, {nameof(levelFinishSettings)}: {levelFinishSettings}]";

    /// <summary>
    /// Reads the blocks "car-select", "general-kids", "coins" and "level-finish-rewards"; each of
    /// their keys is required.
    /// </summary>
    public static readonly Config.Parser<FKRsGameCfgData> parser =
      Config.configParser.flatMapTry((path, cfg) => {
        // The sub-blocks are taken before the constructor call, so each block can be passed to
        // several settings.
        var carSelect = cfg.getSubConfig("car-select");
        var kids = cfg.getSubConfig("general-kids");
        var coins = cfg.getSubConfig("coins");
        // "lottery" lies inside "coins", so its keys are read as coins → lottery → box-price and
        // additional-car-price.
        var lottery = coins.getSubConfig("lottery");
        var rewards = cfg.getSubConfig("level-finish-rewards");
        // "random-bar" lies inside "level-finish-rewards"; its "from" and "to" become the FRange,
        // with no check here that from is not above to.
        var randomBar = rewards.getSubConfig("random-bar");
        // items-per-page and guaranteed-car-winning-after are read with Config.uintParser, unlike
        // the other counts, which are plain ints.
        return new FKRsGameCfgData(
          carSelectCfg: new CarSelectCfg(
            wrapCarouselAround: carSelect.getBool("wrap-carousel-around"),
            selectedPageItemsScale: carSelect.getFloat("selected-page-items-scale"),
            adjacentToSelectedPageItemsScale: carSelect.getFloat("adjacent-to-selected-page-items-scale"),
            otherPagesItemsScale: carSelect.getFloat("other-pages-items-scale"),
            spaceBetweenSelectedAndAdjacentPages: carSelect.getInt("space-between-selected-and-adjacent-pages"),
            spaceBetweenOtherPages: carSelect.getInt("space-between-other-pages"),
            itemsPerPage: carSelect.get("items-per-page", Config.uintParser)
          ),
          generalKids: new GeneralGameSettingsKids(
            worldUnlockDuration: kids.getFloat("world-unlock-duration"),
            dayUnlocks: kids.getBool("day-unlocks")
          ),
          coins: new CoinsSettings(
            lottery: new CoinsSettings.Lottery(
              boxPrice: lottery.getInt("box-price"), additionalCarPrice: lottery.getInt("additional-car-price")
            ),
            worldCoinPrice: coins.getInt("world-coin-price"),
            screensToShowBuyBox: coins.get(
              "screens-to-show-buy-box", Config.immutableArrayParser(GameConfigCommon.screenParser)
            )
          ),
          levelFinishSettings: new LevelFinishRewards(
            baseCarWinningChance: rewards.getFloat("base-car-winning-chance"),
            guaranteedCarWinningAfter: rewards.get(
              "guaranteed-car-winning-after", Config.immutableArrayParser(Config.uintParser)
            ),
            coinsPerUnit: rewards.getFloat("coins-per-unit"),
            randomBar: new FRange(randomBar.getFloat("from"), randomBar.getFloat("to"))
          )
        );
      });
  }
}
