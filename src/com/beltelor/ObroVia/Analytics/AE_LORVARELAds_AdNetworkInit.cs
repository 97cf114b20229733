/*
 * Reports the tlpads_ad_network_init event for one AdNetwork in all three sink formats. The same
 * AdNetworkNames.name string goes into the third GAEvent argument, with the second left null, and
 * under the key network for Firebase, where firebaseParam wraps it, and for Flurry as plain text.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LORVARELAds_AdNetworkInit : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly AdNetwork network;
    public string eventName => "tlpads_ad_network_init";

    public AE_LORVARELAds_AdNetworkInit(AdNetwork network) { this.network = network; }

    public GAEvent toGA() => new GAEvent(eventName, null, AdNetworkNames.name(network));
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("network", AdNetworkNames.name(network).firebaseParam());
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams().addAnd(
      "network", AdNetworkNames.name(network)
    );
  }
}
