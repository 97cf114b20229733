using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A purchase ended, bought or not.
  /// </summary>
  public class AE_IAPPurchase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string item;
    public readonly bool purchased;
    public string eventName => "iap_purchase";

    public AE_IAPPurchase(string item, bool purchased) {
      this.item = item;
      this.purchased = purchased;
    }

    public GAEvent toGA() => new GAEvent(eventName, purchased ? "purchased" : "failed", item);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("item", item.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("purchased", purchased.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("item", item).addAnd("purchased", purchased.ToString());
  }
}
