/*
 * Describes one finished race and turns it into three analytics forms: a GA event, Firebase
 * parameters and Flurry parameters. Each of these is built afresh from the same read-only fields
 * on every call.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A level ended, won or lost, with the frame rate it ran at and, when it was won for the first
  /// time, how many tries that took.
  /// </summary>
  public class AE_LevelFinished : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string level;
    public readonly bool won;
    public readonly float averageFPS;
    public readonly Option<int> timesPlayedToComplete;
    public string eventName => "level_finished";

    public AE_LevelFinished(string level, bool won, float averageFPS, Option<int> timesPlayedToComplete) {
      this.level = level;
      this.won = won;
      this.averageFPS = averageFPS;
      this.timesPlayedToComplete = timesPlayedToComplete;
    }

    /// <summary>
    /// GA gets the result as the action, "won" or "lost", and the level name as the label.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, won ? "won" : "lost", level);
    /// <summary>
    /// Firebase gets the frame rate as a double and the tries as a long, with the tries still
    /// wrapped in an Option.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("level", level.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("won", won.ToString().firebaseParam())
        .addAnd("average_fps", FirebaseEvent.param((double) averageFPS))
        .addOptAnd("times_played", timesPlayedToComplete.map(t => FirebaseEvent.param((long) t)));
    /// <summary>
    /// Flurry takes only strings: won reads "True" or "False", and the frame rate is written with
    /// one decimal digit by the "F1" format.
    /// </summary>
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("level", level).addAnd("won", won.ToString()).addAnd("average_fps", averageFPS.ToString("F1"))
        .addOptAnd("times_played", timesPlayedToComplete.map(t => t.ToString()));
  }
}
