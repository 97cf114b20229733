/*
 * Reports the tlpads_ogury_fetch_expired event, carrying a timeout Duration to GA, Firebase and
 * Flurry.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LORVARELAds_OGuryFetchExpired : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly Duration timeout;
    public string eventName => "tlpads_ogury_fetch_expired";

    public AE_LORVARELAds_OGuryFetchExpired(Duration timeout) { this.timeout = timeout; }

    /// <summary>
    /// GA receives the timeout as its seconds value in text, while Firebase and Flurry below use
    /// millis, so a five-second timeout reads 5 here and 5000 there.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, timeout.seconds.ToString());
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("timeout", FirebaseEvent.param((long) timeout.millis));
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams().addAnd(
      "timeout", timeout.millis.ToString()
    );
  }
}
