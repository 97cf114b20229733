/*
 * Describes the parameterless dconsole_invoked analytics event for three sinks: GA gets only the
 * name, while Firebase and Flurry get the empty parameter members of FirebaseEvent and FlurryEvent
 * instead of freshly built dictionaries.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_DConsoleInvoked : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public string eventName => "dconsole_invoked";
    public GAEvent toGA() => new GAEvent(eventName);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => FirebaseEvent.emptyParamsDoNotMutate;
    public IDictionary<string, string> flurryParams() => FlurryEvent.emptyParamsDoNotMutate;
  }
}
