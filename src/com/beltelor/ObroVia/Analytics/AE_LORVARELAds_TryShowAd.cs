/*
 * Reports tlpads_try_show_ad with the ad format and the network that filled the request, if any,
 * and gives the event value equality so instances with the same format and fill compare and hash
 * alike. GA always gets a fill label, while Firebase and Flurry pass the optional network through
 * addOptAnd.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LORVARELAds_TryShowAd : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, IEquatable<AE_LORVARELAds_TryShowAd> {
    public readonly AdFormat format;
    public readonly Option<AdNetwork> filledWith;
    public string eventName => "tlpads_try_show_ad";

    /// <summary>
    /// Two events are equal when their formats match and the filledWith options compare equal
    /// through Option's own Equals.
    /// </summary>
    public bool Equals(AE_LORVARELAds_TryShowAd other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return format == other.format && filledWith.Equals(other.filledWith);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requiring the exact runtime type stops a subclass instance from equalling a base instance.
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_LORVARELAds_TryShowAd) obj);
    }

    /// <summary>
    /// unchecked lets the multiply by 397 wrap on overflow instead of throwing if the build checks
    /// arithmetic.
    /// </summary>
    public override int GetHashCode() { unchecked { return ((int) format * 397) ^ filledWith.GetHashCode(); } }
    /// <summary>
    /// Static object.Equals handles null operands before calling the override, so two nulls compare
    /// equal and one null does not.
    /// </summary>
    public static bool operator ==(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) { return Equals(left, right); }
    public static bool operator !=(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) { return !Equals(left, right); }

    public AE_LORVARELAds_TryShowAd(AdFormat format, Option<AdNetwork> filledWith) {
      this.format = format;
      this.filledWith = filledWith;
    }

    /// <summary>
    /// fold turns an empty fill into no-fill and otherwise gives the network name; only GA
    /// lowercases the format, while Firebase and Flurry get ToString as is.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(eventName, format.ToString().ToLower(), filledWith.fold("no-fill", AdNetworkNames.name));
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var e = FirebaseEvent.createEmptyParams().addAnd("format", format.ToString().firebaseParam());
      return e.addOptAnd("filled_with", filledWith.map(a => AdNetworkNames.name(a).firebaseParam()));
    }
    public IDictionary<string, string> flurryParams() {
      var e = FlurryEvent.createEmptyParams().addAnd("format", format.ToString());
      return e.addOptAnd("filled_with", filledWith.map(a => AdNetworkNames.name(a)));
    }
  }
}
