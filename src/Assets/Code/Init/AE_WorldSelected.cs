using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// A world was tapped on the world select screen, open or still locked.
  /// </summary>
  public class AE_WorldSelected : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string world;
    public readonly bool locked;
    public string eventName => "world_selected";

    public AE_WorldSelected(string world, bool locked) {
      this.world = world;
      this.locked = locked;
    }

    public GAEvent toGA() => new GAEvent(eventName, locked ? "locked" : "unlocked", world);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("world", world.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd("locked", locked.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("world", world).addAnd("locked", locked.ToString());
  }
}
