using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Daily;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DailyReward = Assets.Code.Daily.DailyRewardsModel.DailyReward;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's stored state shared by the FKRs screens: the coins and the daily reward streak.
  /// </summary>
  public class FKRsStateModel {
    /// <summary>
    /// Coins for each day of a week-long streak; day 8 starts again from the first.
    /// </summary>
    static readonly ImmutableArray<int> dailyCoins = ImmutableArray.Create(25, 50, 75, 100, 150, 200, 300);

    public readonly GameCoinsModel gameCoins;
    public readonly DailyRewardsModel dailyRewardsModel;

    /// <summary>
    /// videoAvailable says whether a rewarded video can be shown now. The boosts could be given
    /// as daily rewards, but the daily rewards screen can only hand out coins, so every day gives
    /// coins and the boosts are not used yet.
    /// </summary>
    public FKRsStateModel(IRxVal<bool> videoAvailable, ImmutableArray<DrasatorBoostModel> boosts) {
      gameCoins = new GameCoinsModel(videoAvailable);
      dailyRewardsModel = new DailyRewardsModel(
        dailyCoins.Select(amount => new DailyReward(
          new Either<DailyReward.CoinReward, DailyReward.BoostReward>(new DailyReward.CoinReward(amount))
        )).ToImmutableArray()
      );
    }
  }
}
