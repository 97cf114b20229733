/*
 * Mutable form of the stored purchase: internal code can overwrite the persisted purchased flag
 * and record store details as Some, both readable through everBeenPurchased and details.
 */
using System.Collections.Immutable;
using OnePF;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia {
  internal class RealPrefStoredPurchase : StubPrefStoredPurchase {
    public RealPrefStoredPurchase(string sku) : base(sku) { }
    internal void applyPurchased(bool purchased) => _purchased.value = purchased;
    internal void setDetails(TLPSku details) { _details.value = details.some(); }
  }
}
