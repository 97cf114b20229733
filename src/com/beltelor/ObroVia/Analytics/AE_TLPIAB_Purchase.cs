using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// The result of buying a sku: no error message on success. Like AE_TLPIAB_QuerySKUsError, the
  /// Google Analytics label gets at most 500 characters of the message.
  /// </summary>
  public class AE_TLPIAB_Purchase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string sku;
    public readonly Option<string> errorMessage;
    public string eventName => "tlpiab_purchase";

    public AE_TLPIAB_Purchase(string sku, Option<string> errorMessage) {
      this.sku = sku;
      this.errorMessage = errorMessage;
    }

    public GAEvent toGA() => new GAEvent(eventName, sku, errorMessage.fold("success", msg => msg.trimTo(500)));
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("sku", sku.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addOptAnd("error_msg", errorMessage.map(msg => msg.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars)));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("sku", sku).addOptAnd("error_msg", errorMessage);
  }
}
