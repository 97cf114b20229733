/*
 * Tests in-app billing through TLPIAB, with the store's answers set through OpenIAB.StandIn, which
 * the constructor resets before each test. startBilling waits until billing support is known and
 * two more frames pass, then returns the supported billing object. A purchase is a future that the
 * test completes by stepping frames, and an owned purchase is written to PlayerPrefs, so a reload
 * shows what was kept.
 */
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using OnePF;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class BillingTests : EngineTest {
    const string sku = "refill_fuel";

    internal static ITLPSupportedIAB startBilling(params string[] skus) {
      var iab = TLPIAB.create(AnalyticsTests.noOpAnalytics(), new TLPIAB.AndroidInitData(""), skus.ToImmutableArray());
      // billingSupported must complete first; two more frames are run before its value is read.
      runUntil(() => iab.billingSupported.isCompleted);
      Frames.run(2);
      return iab.billingSupported.value.get.get;
    }

    public BillingTests() => OpenIAB.StandIn.reset();

    [Fact]
    public void unpaidNothingIsOwnedAndAPurchaseFails() {
      var iab = startBilling(sku);
      var purchase = iab.purchaseProduct(sku);
      runUntil(() => purchase.isCompleted);

      Assert.Equal(F.none<TLPPurchase>(), purchase.value.get);
      Assert.False(iab.getPurchase(sku).everBeenPurchased.value);
    }

    [Fact]
    public void aPurchaseSetOwnedByTheTestIsStored() {
      var iab = startBilling(sku);
      // Marking the SKU as owned before the purchase makes the store answer with a purchase
      // instead of a failure.
      OpenIAB.StandIn.own(sku);
      var purchase = iab.purchaseProduct(sku);
      runUntil(() => purchase.isCompleted);

      Assert.Equal(sku, purchase.value.get.get.sku);
      Assert.True(iab.getPurchase(sku).everBeenPurchased.value);
      // After the prefs are read back from storage, a new stored purchase for the SKU still
      // reports it as bought.
      PlayerPrefs.reload();
      Assert.True(new StubPrefStoredPurchase(sku).everBeenPurchased.value);
    }
  }
}
