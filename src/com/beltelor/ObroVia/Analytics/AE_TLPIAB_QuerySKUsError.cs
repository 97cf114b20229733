/*
 * Reports tlpiab_query_skus_error with an error message, sent to GA as the third GAEvent argument
 * and to Firebase and Flurry under the key error_msg.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_TLPIAB_QuerySKUsError : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string errorMessage;
    public string eventName => "tlpiab_query_skus_error";

    public AE_TLPIAB_QuerySKUsError(string errorMessage) { this.errorMessage = errorMessage; }
    /// <summary>
    /// Only the GA copy passes through trimTo(500); Firebase and Flurry receive the message exactly
    /// as given.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, errorMessage.trimTo(500));
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("error_msg", FirebaseEvent.param(errorMessage));
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams().addAnd("error_msg", errorMessage);
  }
}
