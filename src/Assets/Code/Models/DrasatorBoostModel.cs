using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// One boost: whether it can be picked, its upgrade level bought with coins and whether its
  /// tutorial was seen. Level and tutorial are kept in prefs under the boost type's name.
  /// </summary>
  public class DrasatorBoostModel {
    /// <summary>
    /// Each upgrade costs this much more than the one before: 300 coins from level 0, 600 from
    /// level 1 and so on.
    /// </summary>
    const int upgradePriceStep = 300;

    public readonly DrasatorPlayUI.BoostType type;
    /// <summary>
    /// The boost can be picked for a race once this is true; it follows the unlock of the world
    /// the boost belongs to.
    /// </summary>
    public readonly IRxVal<bool> unlocked;
    /// <summary>
    /// Upgrades bought so far; 0 means none, and the play screen's curves are read at it.
    /// </summary>
    public readonly IRxRef<int> level;
    public readonly PrefVal<bool> tutorialShown;

    public DrasatorBoostModel(DrasatorPlayUI.BoostType type, IRxVal<bool> unlocked) {
      this.type = type;
      this.unlocked = unlocked;
      level = PrefVal.player.integer("boost-level|" + type, 0, forceInsert: true).toRxRef();
      tutorialShown = PrefVal.player.boolean("boost-tutorial|" + type, false, forceInsert: true);
    }

    /// <summary>
    /// Coins for going from the current level to the next one, e.g. 900 at level 2.
    /// </summary>
    public int priceForNextUpgrade() => upgradePriceStep * (level.value + 1);

    /// <summary>
    /// Buys the next level: its price is taken from the coins; with too few coins nothing changes
    /// and this answers false.
    /// </summary>
    public bool upgrade(GameCoinsModel coins) {
      var price = priceForNextUpgrade();
      if (coins.coins < price) return false;
      coins.coins -= price;
      level.value++;
      return true;
    }
  }
}
