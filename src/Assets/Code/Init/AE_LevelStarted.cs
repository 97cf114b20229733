/*
 * Carries the name of a level whose race is starting and hands that one name to GA, Firebase and
 * Flurry.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A level's scene started loading for a race.
  /// </summary>
  public class AE_LevelStarted : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string level;
    public string eventName => "level_started";

    public AE_LevelStarted(string level) { this.level = level; }

    /// <summary>
    /// Only the event name and the level name go to GA here, with no yes or no part.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, level);
    /// <summary>
    /// For Firebase the name is trimmed with the UpTo100Chars setting; Flurry gets it as it is.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("level", level.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars));
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams().addAnd("level", level);
  }
}
