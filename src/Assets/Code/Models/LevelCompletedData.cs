/*
 * Holds one race's outcome and, while being built, updates the player's stored count of races won.
 * Each construction with won true adds one to that count, so building the data twice for one race
 * counts it twice. checkAchievement compares the stored values with a world achievement, according
 * to the achievement's type.
 */
using Assets.Code.Endless;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Models {
  /// <summary>
  /// How a race ended: won or not, what was collected and how long it took.
  /// </summary>
  public class LevelCompletedData {
    public readonly bool won;
    public readonly int coins;
    public readonly int achievementStars;
    public readonly int clickedGoTimes;
    /// <summary>Seconds.</summary>
    public readonly float time;
    public readonly float averageFPS;
    public readonly Option<LevelCompletedAdvancedData> advanced;
    public readonly float distance;
    public readonly Option<FinishPlace> finishPlaceOpt;
    public readonly EndlessLevel.GameMode gameMode;
    /// <summary>
    /// Stored in player prefs under "races-won", starting at 0, and shared by every instance.
    /// </summary>
    static readonly PrefVal<int> racesWon = PrefVal.player.integer("races-won", 0);
    /// <summary>Races won since installation, this one included: a car prize is sure at some counts.</summary>
    public readonly Ref<uint> finishedTimes;

    public LevelCompletedData(
      bool won, int coins, int achievementStars, int clickedGoTimes, float time, float averageFPS,
      Option<LevelCompletedAdvancedData> advanced, float distance, Option<FinishPlace> finishPlaceOpt,
      EndlessLevel.GameMode gameMode
    ) {
      this.won = won;
      this.coins = coins;
      this.achievementStars = achievementStars;
      this.clickedGoTimes = clickedGoTimes;
      this.time = time;
      this.averageFPS = averageFPS;
      this.advanced = advanced;
      this.distance = distance;
      this.finishPlaceOpt = finishPlaceOpt;
      this.gameMode = gameMode;
      // Incrementing before the snapshot makes the count include this race: with 4 stored, a win
      // stores 5 and finishedTimes reads 5, while a loss leaves both at 4.
      if (won) racesWon.value++;
      finishedTimes = Ref.a((uint) racesWon.value);
    }

    /// <summary>Whether the race met the goal: time beaten, star found, or flips done.</summary>
    public bool checkAchievement(WorldBinding.Achievement achievement) {
      switch (achievement.type) {
        // The cast drops the fraction, so 30.9 seconds meets a 30-second goal.
        case WorldBinding.AchievementType.TIME: return (int) time <= achievement.value;
        case WorldBinding.AchievementType.STAR: return achievementStars >= 1;
        // Without advanced data, the flip goals are never met.
        case WorldBinding.AchievementType.BACKFLIPS: return advanced.exists(a => a.backflips >= achievement.value);
        case WorldBinding.AchievementType.FRONTFLIPS: return advanced.exists(a => a.frontflips >= achievement.value);
        default: return false;
      }
    }

    public override string ToString() =>
      $"{nameof(LevelCompletedData)}[{nameof(won)}: {won}, {nameof(coins)}: {coins}, {nameof(time)}: {time}, " +
      $"{nameof(distance)}: {distance}, {nameof(gameMode)}: {gameMode}]";
  }
}
