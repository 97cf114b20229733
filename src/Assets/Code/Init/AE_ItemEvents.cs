using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// An event about one thing of the game, named, with a yes or no about it; the yes or no is the
  /// GA action and the name the label.
  /// </summary>
  public abstract class AE_ItemWithFlag : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    readonly string itemKey, flagKey;
    public readonly string item;
    public readonly bool flag;
    public string eventName { get; }

    protected AE_ItemWithFlag(string eventName, string itemKey, string item, string flagKey, bool flag) {
      this.eventName = eventName;
      this.itemKey = itemKey;
      this.item = item;
      this.flagKey = flagKey;
      this.flag = flag;
    }

    public GAEvent toGA() => new GAEvent(eventName, flag ? flagKey : $"not {flagKey}", item);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd(itemKey, item.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addAnd(flagKey, flag.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd(itemKey, item).addAnd(flagKey, flag.ToString());
  }

  /// <summary>A purchase ended, bought or not.</summary>
  public class AE_IAPPurchase : AE_ItemWithFlag {
    public AE_IAPPurchase(string item, bool purchased) : base("iap_purchase", "item", item, "purchased", purchased) {}
  }

  /// <summary>A car was tapped on the car select screen, open or still locked.</summary>
  public class AE_CarSelected : AE_ItemWithFlag {
    public AE_CarSelected(string car, bool locked) : base("car_selected", "car", car, "locked", locked) {}
  }

  /// <summary>A world was tapped on the world select screen, open or still locked.</summary>
  public class AE_WorldSelected : AE_ItemWithFlag {
    public AE_WorldSelected(string world, bool locked) : base("world_selected", "world", world, "locked", locked) {}
  }
}
