/*
 * Reports tlpads_offerwall_game_handled_show with an ad network and whether the offerwall was
 * ready. The network name comes from AdNetworkNames.name for every sink; GA puts it in the second
 * GAEvent argument and the readiness in the third.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LORVARELAds_Offerwall_GameHandledShow : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly AdNetwork network;
    public readonly bool isReady;
    public string eventName => "tlpads_offerwall_game_handled_show";

    public AE_LORVARELAds_Offerwall_GameHandledShow(AdNetwork network, bool isReady) {
      this.network = network;
      this.isReady = isReady;
    }

    /// <summary>
    /// GA spells readiness as ready or not-ready, whereas Firebase and Flurry use bool.ToString,
    /// which yields True or False, so the sinks record different values for the same flag.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, AdNetworkNames.name(network), isReady ? "ready" : "not-ready");
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => FirebaseEvent.createEmptyParams()
    .addAnd("network", AdNetworkNames.name(network).firebaseParam())
    .addAnd("ready", isReady.ToString().firebaseParam())
    ;
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams()
    .addAnd("network", AdNetworkNames.name(network))
    .addAnd("ready", isReady.ToString())
    ;
  }
}
