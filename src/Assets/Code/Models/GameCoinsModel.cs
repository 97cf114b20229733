using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's coins. savedCoins is the balance kept in prefs; viewCoins is the number the coin
  /// counter shows. Rewards that fly to the counter change savedCoins at once and viewCoins when
  /// the coins land; everything else changes both through coins.
  /// </summary>
  public class GameCoinsModel {
    readonly PrefVal<int> saved = PrefVal.player.integer("game-coins", 0, forceInsert: true);
    readonly IRxRef<int> shown;

    /// <summary>
    /// Whether a rewarded video can be shown now; screens offer their watch-an-ad buttons while it
    /// is true. It is given from outside and only passed on.
    /// </summary>
    public readonly IRxVal<bool> incentivizedAdAvailable;

    public GameCoinsModel(IRxVal<bool> incentivizedAdAvailable) {
      this.incentivizedAdAvailable = incentivizedAdAvailable;
      // A new session starts with the counter showing the stored balance.
      shown = RxRef.a(saved.value);
    }

    /// <summary>
    /// The shown coins, for the coin counter: it follows viewCoins, not savedCoins.
    /// </summary>
    public IRxVal<int> rx => shown;

    /// <summary>
    /// The stored balance. Setting it alone leaves the counter as it was, until viewCoins or
    /// refreshView catches up.
    /// </summary>
    public int savedCoins {
      get => saved.value;
      set => saved.value = value;
    }

    /// <summary>
    /// The number on the coin counter. Setting it stores nothing.
    /// </summary>
    public int viewCoins {
      get => shown.value;
      set => shown.value = value;
    }

    /// <summary>
    /// Reads the stored balance. Setting it stores the new balance and shows it at once, e.g.
    /// spending 300 of 500 coins stores 200 and the counter goes to 200.
    /// </summary>
    public int coins {
      get => savedCoins;
      set {
        savedCoins = value;
        viewCoins = value;
      }
    }

    /// <summary>
    /// Brings the counter to the stored balance, e.g. after a reward animation that ended early.
    /// </summary>
    public void refreshView() => viewCoins = savedCoins;
  }
}
