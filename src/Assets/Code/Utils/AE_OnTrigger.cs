/*
 * Reports that the car reached a level trigger as one "on_trigger" analytics event. The same
 * action and label go to Google Analytics, Firebase and Flurry.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Utils {
  /// <summary>
  /// The car reached a place in a level that reports it (AnalyticsOnTrigger).
  /// </summary>
  public class AE_OnTrigger : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string action, label;
    public string eventName => "on_trigger";

    public AE_OnTrigger(string action, string label) {
      this.action = action;
      this.label = label;
    }

    public GAEvent toGA() => new GAEvent(eventName, action, label);
    /// <summary>
    /// Firebase gets both strings cut by the UpTo100Chars trim, while Flurry and Google Analytics
    /// get them whole.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("action", action.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("label", label.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("action", action).addAnd("label", label);
  }
}
