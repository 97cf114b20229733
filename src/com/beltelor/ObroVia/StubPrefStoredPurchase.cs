/*
 * Tracks one SKU: the purchased flag is a reactive view over a synced player pref keyed by the
 * sku, so it survives restarts, while details start as none and live only in memory.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia {
  public class StubPrefStoredPurchase : IPrefStoredPurchase {
    public string sku { get; }

    protected readonly RxRef<bool> _purchased;
    public IRxVal<bool> everBeenPurchased => _purchased;

    protected readonly IRxRef<Option<TLPSku>> _details = RxRef.a(F.none<TLPSku>());
    public IRxVal<Option<TLPSku>> details => _details;

    public StubPrefStoredPurchase(string sku) {
      this.sku = sku;
      _purchased = PrefVal.player.boolean($"purchase|{sku}", false, sync: true).toRxRef();
    }
  }
}
