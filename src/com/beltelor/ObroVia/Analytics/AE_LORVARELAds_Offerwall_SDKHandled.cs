/*
 * Reports tlpads_offerwall_sdk_handled with an ad network and the nested Action enum value,
 * building a GA event, a Firebase parameter map and a Flurry parameter map from the same two
 * fields.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LORVARELAds_Offerwall_SDKHandled : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    /// <summary>
    /// Enum member names reach every sink through ToString, so renaming Enable or Disable changes
    /// the logged string.
    /// </summary>
    public enum Action { Enable, Disable }

    public readonly AdNetwork network;
    public readonly Action action;
    public string eventName => "tlpads_offerwall_sdk_handled";

    public AE_LORVARELAds_Offerwall_SDKHandled(AdNetwork network, Action action) {
      this.network = network;
      this.action = action;
    }

    /// <summary>
    /// Unlike the game-handled show event, GA here takes the action as its second argument and the
    /// network name as its third.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, action.ToString(), AdNetworkNames.name(network));
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => FirebaseEvent.createEmptyParams()
    .addAnd("network", AdNetworkNames.name(network).firebaseParam())
    .addAnd("action", action.ToString().firebaseParam())
    ;
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams()
    .addAnd("network", AdNetworkNames.name(network))
    .addAnd("action", action.ToString())
    ;
  }
}
