using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A car was tapped on the car select screen, open or still locked.
  /// </summary>
  public class AE_CarSelected : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string car;
    public readonly bool locked;
    public string eventName => "car_selected";

    public AE_CarSelected(string car, bool locked) {
      this.car = car;
      this.locked = locked;
    }

    public GAEvent toGA() => new GAEvent(eventName, locked ? "locked" : "unlocked", car);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("car", car.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("locked", locked.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("car", car).addAnd("locked", locked.ToString());
  }
}
