/*
 * Immutable records of a finished level: one type holds each star's outcome, judged against
 * earlier play, plus a new-record flag, and the other holds flip counts and a perfect-run flag.
 * calcStarState turns a pair of completion flags into the StarState values the constructor takes.
 */
using UnityEngine;

namespace Assets.Code.Models
{
  public class AdvancedLevelResult
  {
    public enum StarState { GOT_NOW = 0, GOT_BEFORE = 1, NEVER_GOT = 2 } ;
    public readonly StarState star1;
    public readonly StarState star2;
    public readonly StarState star3;
    public readonly StarState specialStar;
    public readonly bool newRecord;

    public AdvancedLevelResult(StarState star1, StarState star2, StarState star3, StarState specialStar, bool newRecord)
    {
      this.star1 = star1;
      this.star2 = star2;
      this.star3 = star3;
      this.specialStar = specialStar;
      this.newRecord = newRecord;
    }

    /// <summary>
    /// This run wins over earlier ones, so a star completed now is GOT_NOW even if it was earned
    /// before; only when both flags are false is it NEVER_GOT.
    /// </summary>
    public static StarState calcStarState(bool completedBefore, bool completedNow)
    {
      if (completedNow) return StarState.GOT_NOW;
      else if (completedBefore) return StarState.GOT_BEFORE;
      else return StarState.NEVER_GOT;
    }
  }

  public class LevelCompletedAdvancedData
  {
    public readonly int backflips;
    public readonly int frontflips;
    public readonly bool perfectRun;
    public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfectRun)
    { this.backflips = backflips; this.frontflips = frontflips; this.perfectRun = perfectRun; }
  }

}
