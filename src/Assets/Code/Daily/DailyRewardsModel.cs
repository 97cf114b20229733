using System;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Daily {
  /// <summary>
  /// The daily login streak: one reward can be claimed per calendar day (local time), and claiming
  /// on the day after the last claim makes the streak one day longer. A missed day starts it again
  /// from day 1. The streak and the day of the last claim are kept in prefs.
  /// </summary>
  public class DailyRewardsModel {
    /// <summary>
    /// Rewards by streak day, starting again from the first after the last, e.g. with 7 entries
    /// day 8 gives the first one.
    /// </summary>
    readonly ImmutableArray<DailyReward> rewardCycle;
    readonly PrefVal<int> streak = PrefVal.player.integer("daily-reward-streak", 0, forceInsert: true);
    /// <summary>
    /// Local date of the last claim; the default lies far in the past, so a fresh install can claim.
    /// </summary>
    readonly PrefVal<DateTime> lastClaimDay =
      PrefVal.player.dateTime("daily-reward-last-claim", DateTime.MinValue, forceInsert: true);

    static DateTime today => DateTime.Now.Date;

    public DailyRewardsModel(ImmutableArray<DailyReward> rewardCycle) {
      this.rewardCycle = rewardCycle;
    }

    /// <summary>
    /// Days claimed in a row up to today, counting today once it is claimed. It reads 0 when the
    /// last claim is older than yesterday, because that streak is broken.
    /// </summary>
    public int StreakLength => lastClaimDay.value >= today.AddDays(-1) ? streak.value : 0;

    /// <summary>
    /// True until today's reward is claimed.
    /// </summary>
    public bool isDailyRewardAvailable => lastClaimDay.value < today;

    /// <summary>
    /// The reward of a streak day, counted from 1: day StreakLength + 1 is the one claimed today.
    /// </summary>
    public DailyReward getDailyRewardByDay(int day) {
      var index = (day - 1) % rewardCycle.Length;
      return rewardCycle[index < 0 ? index + rewardCycle.Length : index];
    }

    /// <summary>
    /// Marks today's reward as claimed and makes the streak one day longer; a second claim on the
    /// same day does nothing. Coins are given by the caller, which may double them.
    /// </summary>
    public void claimReward() {
      if (!isDailyRewardAvailable) return;
      var day = StreakLength + 1;
      streak.value = day;
      lastClaimDay.value = today;
    }

    /// <summary>
    /// What one streak day gives: coins or a boost upgrade.
    /// </summary>
    public struct DailyReward {
      public readonly Either<CoinReward, BoostReward> reward;

      public DailyReward(Either<CoinReward, BoostReward> reward) {
        this.reward = reward;
      }

      public struct CoinReward {
        public readonly int amount;

        public CoinReward(int amount) {
          this.amount = amount;
        }
      }

      /// <summary>
      /// A boost upgrade; no reward cycle gives one yet, and the screen gives nothing for it.
      /// </summary>
      public struct BoostReward { }
    }
  }
}
