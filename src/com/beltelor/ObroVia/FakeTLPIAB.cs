/*
 * An in-memory billing provider whose billing-support future is never completed and whose init
 * does nothing; getPurchase lazily creates one StubPrefStoredPurchase per SKU.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia {
  class FakeTLPIAB : ITLPIAB, IPrefStoredPurchaseProvider {
    public static readonly FakeTLPIAB instance = new FakeTLPIAB();

    readonly Dictionary<string, StubPrefStoredPurchase> purchases =
      new Dictionary<string, StubPrefStoredPurchase>();

    FakeTLPIAB() {}

    /// <summary>
    /// Nothing here ever fulfills this, so code awaiting billing support never receives an answer.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; } =
      Future.unfulfilled<Option<ITLPSupportedIAB>>();

    public void init(TLPIAB.SupportedPlatformInitData opts) {}

    /// <summary>
    /// Any later call with the same SKU returns the instance stored by the first call.
    /// </summary>
    public IPrefStoredPurchase getPurchase(string sku) =>
      purchases.get(sku).getOrElse(() => {
        var purchase = new StubPrefStoredPurchase(sku);
        purchases[sku] = purchase;
        return purchase;
      });
  }
}
