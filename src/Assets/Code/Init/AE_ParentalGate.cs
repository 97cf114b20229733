/*
 * Reports whether a parental gate was passed as a parental_gate analytics event for Google
 * Analytics, Firebase and Flurry.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_ParentalGate : 
  IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent 
  {
    public readonly bool passed;

    public string eventName => "parental_gate";

    public AE_ParentalGate(bool passed) {
      this.passed = passed;
    }

    /// <summary>
    /// Google Analytics gets the outcome as Success or Failed, while Firebase and Flurry get the
    /// bool's ToString text, True or False.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, passed ? "Success" : "Failed");

    public System.Collections.Generic.IDictionary<string, OneOf<string, long, double>> 
    firebaseParams() => 
      FirebaseEvent
      .createEmptyParams()
      .addAnd("passed",
        FirebaseEventExts
          .firebaseParam(passed.ToString())
      );

    public System.Collections.Generic.IDictionary<string, string> 
    flurryParams() => 
      FlurryEvent
      .createEmptyParams()
      .addAnd("passed", passed.ToString());
  }
}
