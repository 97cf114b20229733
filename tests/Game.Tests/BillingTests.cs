using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics.Implementations;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Functional;
using OnePF;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class BillingTests : EngineTest {
    const string sku = "refill_fuel";

    static ITLPSupportedIAB startBilling() {
      var analytics = new LORVARELAnalyticsReal(
        GAClientNoOpImpl.instance, new FirebaseAnalyticsNoOp(), NoOpFlurryAgent.instance, LORVARELAnalyticsSettings.instance
      );
      var iab = TLPIAB.create(analytics, new TLPIAB.AndroidInitData(""), ImmutableArray.Create(sku));
      runUntil(() => iab.billingSupported.isCompleted);
      Frames.run(2);
      return iab.billingSupported.value.get.get;
    }

    public BillingTests() => OpenIAB.StandIn.reset();

    [Fact]
    public void unpaidNothingIsOwnedAndAPurchaseFails() {
      var iab = startBilling();
      var purchase = iab.purchaseProduct(sku);
      runUntil(() => purchase.isCompleted);

      Assert.Equal(F.none<TLPPurchase>(), purchase.value.get);
      Assert.False(iab.getPurchase(sku).everBeenPurchased.value);
    }

    [Fact]
    public void aPurchaseSetOwnedByTheTestIsStored() {
      var iab = startBilling();
      OpenIAB.StandIn.own(sku);
      var purchase = iab.purchaseProduct(sku);
      runUntil(() => purchase.isCompleted);

      Assert.Equal(sku, purchase.value.get.get.sku);
      Assert.True(iab.getPurchase(sku).everBeenPurchased.value);
      PlayerPrefs.reload();
      Assert.True(new StubPrefStoredPurchase(sku).everBeenPurchased.value);
    }
  }
}
