/*
 * Configuration for daily rewards: an ordered list in which each entry is either a coin reward or
 * a box reward, each carrying an integer amount.
 */
using com.beltelor.TLPLib.Functional;
using System.Collections.Immutable;

namespace Assets.Code.Configuration {
  public struct DailyRewardSettings {
    /// <summary>
    /// Each element holds exactly one reward kind, with coins on the left side of the Either and
    /// boxes on the right.
    /// </summary>
    public readonly ImmutableArray<Either<CoinReward, BoxReward>> rewardCycle;
    
    public DailyRewardSettings(ImmutableArray<Either<CoinReward, BoxReward>> rewardCycle) {
      this.rewardCycle = rewardCycle;
    }

    public override string ToString() {
      return $"{nameof(DailyRewardSettings)}[" +
             $"{nameof(rewardCycle)}: {rewardCycle}, " +
             "]";
    }

    public struct CoinReward {
      public readonly int amount;

      public CoinReward(int amount) {
        this.amount = amount;
      }
    }

    public struct BoxReward {
      public readonly int amount;

      public BoxReward(int amount) {
        this.amount = amount;
      }
    }
  }
}
