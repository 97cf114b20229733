/*
 * Sets up in-app purchase access: billingSupported resolves to a purchasing object only when
 * billing works, which buys products by SKU or restores past purchases; both share lookup of
 * stored purchase state by SKU, and batch operations redeem codes.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia {
  public interface BatchOps {
    void redeemCode(string code);
  }

  public interface IPrefStoredPurchaseProvider {
    IPrefStoredPurchase getPurchase(string sku);
  } 
  
  public interface ITLPIAB : IPrefStoredPurchaseProvider {
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
  }

  public interface ITLPSupportedIAB : IPrefStoredPurchaseProvider {
    Future<Option<TLPPurchase>> purchaseProduct(string sku);
    void restorePurchases();
  }
  
  /// <summary>
  /// Read-only view of one SKU: a reactive ever-purchased flag and optional store details.
  /// </summary>
  public interface IPrefStoredPurchase {
    string sku { [Pure] get; }
    IRxVal<bool> everBeenPurchased { [Pure] get; }
    IRxVal<Option<TLPSku>> details { [Pure] get; }
  }
}
