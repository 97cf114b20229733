/*
 * Immutable reward tuning for the end of a level. It holds a base chance of winning a car, coins
 * per unit, a float range for a random bar, and counts after which a car win is guaranteed.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Config = com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  public struct LevelFinishRewards {
    /// <summary>
    /// Stored as a plain float; nothing here clamps it to a probability range.
    /// </summary>
    public readonly float baseCarWinningChance;
    public readonly float coinsPerUnit;
    public readonly FRange randomBar;
    /// <summary>
    /// Unsigned counts, so no entry can be negative; the array may be empty.
    /// </summary>
    public readonly ImmutableArray<uint> guaranteedCarWinningAfter;

    public LevelFinishRewards(
      float baseCarWinningChance,
      ImmutableArray<uint> guaranteedCarWinningAfter,
      float coinsPerUnit, FRange randomBar
    ) {
      this.baseCarWinningChance = baseCarWinningChance;
      this.guaranteedCarWinningAfter = guaranteedCarWinningAfter;
      this.coinsPerUnit = coinsPerUnit;
      this.randomBar = randomBar;
    }

    public override string ToString() {
      return "LevelFinishRewards" + "[" + ("baseCarWinningChance" + ": " + baseCarWinningChance + ", ") + ("guaranteedCarWinningAfter" + ": " + guaranteedCarWinningAfter + ", ") + ("coinsPerUnit" + ": " + coinsPerUnit + ", ") + ("randomBar" + ": " + randomBar + ", ") + "]";
    }
  }
}
