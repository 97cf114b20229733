#if UNITY_ANDROID && !UNITY_EDITOR
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Retry;
using OnePF;

namespace com.beltelor.ObroVia {
  class RealSupportedTLPIAB : ITLPSupportedIAB, IPrefStoredPurchaseProvider {
    const string TAG = "TLPIAB";
    readonly ASyncOneAtATimeQueue<string, Option<TLPPurchase>> purchaseProductQueue;
    readonly RealTLPIAB publicIab;

    public RealSupportedTLPIAB(
      RealTLPIAB publicIab, LORVARELAnalytics analytics, ImmutableArray<string> skus
    ) {
      this.publicIab = publicIab;
      OpenIABEventManager.purchaseSucceededEvent += registerPurchase;
      OpenIABEventManager.transactionRestoredEvent += registerPurchaseRestored;
      querySKUs(registerInventory, analytics, skus);
      purchaseProductQueue = createPurchaseProductQueue(analytics);
    }

    static void querySKUs(
      Act<Inventory> registerInventory, LORVARELAnalytics analytics, ImmutableArray<string> skus
    ) {
      Action unsubscribe = null;

      Action queryInventory = () => OpenIAB.queryInventory(skus.ToArray());

      Action<Inventory> onSuccess = inventory => {
        unsubscribe();
        if (Log.isVerbose) {
          Log.verbose($"[{TAG}] querySKUs: " + skus.asString(false, false));
          Log.verbose($"[{TAG}] inventory: " + inventory);
        }
        registerInventory(inventory);
      };

      var retry = new Retry<string>(
        retryCount: 5, timeToAdd: 2f, f: queryInventory,
        didntWorkCallback: msg => {
          unsubscribe();
          analytics.report(new AE_TLPIAB_QuerySKUsError(msg));
          Log.info(msg);
        }
      );

      Action<string> onFailure = error => {
        Fn<string> formatMsg = () => $"Querying for skus {skus.asString(false, false)} failed with {error}";

        if (error.Contains("(response: 6:Error)")) {
          retry.failure(formatMsg);
        }
        else {
          Log.error(formatMsg());
          unsubscribe();
        }
      };

      unsubscribe = () => {
        OpenIABEventManager.queryInventorySucceededEvent -= onSuccess;
        OpenIABEventManager.queryInventoryFailedEvent -= onFailure;
      };

      OpenIABEventManager.queryInventorySucceededEvent += onSuccess;
      OpenIABEventManager.queryInventoryFailedEvent += onFailure;
      retry.start();
    }

    void registerInventory(Inventory inventory) {
      foreach (var sku in inventory.GetAllAvailableSkus())
        _getPurchase(sku.Sku).setDetails(sku.toTlp());
      foreach (var purchase in inventory.GetAllPurchases())
        registerPurchase(purchase);
    }

    static ASyncOneAtATimeQueue<string, Option<TLPPurchase>> createPurchaseProductQueue(
      LORVARELAnalytics analytics
    ) =>
    new ASyncOneAtATimeQueue
      <string, Option<TLPPurchase>
    >((sku, promise) => {
      Action unsubscribe = null;
      Action<Purchase> onSuccess = purchase => {
        unsubscribe();
        analytics.report(new AE_TLPIAB_Purchase(sku, F.none<string>()));
        promise.complete(F.some(purchase.toTlp()));
      };

      Action<int, string> onFailure = (errorNo, error) => {
        unsubscribe();

        var msg = $"Purchasing {sku} failed with {error} ({errorNo})";
        analytics.report(new AE_TLPIAB_Purchase(sku, msg.some()));

        if (errorNo == -1005 || errorNo == -1002 || errorNo == 6) {
          promise.complete(F.none<TLPPurchase>());
        }
        else if (errorNo == 7) {
          Log.info(msg);
          promise.complete(F.some(Purchase.CreateFromSku(sku).toTlp()));
        }
        else {
          Log.error(new Exception(msg));
          promise.complete(F.none<TLPPurchase>());
        }
      };

      unsubscribe = () => {
        OpenIABEventManager.purchaseSucceededEvent -= onSuccess;
        OpenIABEventManager.purchaseFailedEvent -= onFailure;
      };

      OpenIABEventManager.purchaseSucceededEvent += onSuccess;
      OpenIABEventManager.purchaseFailedEvent += onFailure;

      OpenIAB.purchaseProduct(sku, "");
    });

    public Future<Option<TLPPurchase>> purchaseProduct(string sku) =>
      purchaseProductQueue.query(sku);

    RealPrefStoredPurchase _getPurchase(string sku) => publicIab._getPurchase(sku);

    public IPrefStoredPurchase getPurchase(string sku) => _getPurchase(sku);

    void registerPurchase(Purchase purchase) =>
      _getPurchase(purchase.Sku).applyPurchased(purchase.PurchaseState == 0);

    void registerPurchaseRestored(string sku) => _getPurchase(sku).applyPurchased(true);

    public void restorePurchases() => OpenIAB.restoreTransactions();
  }

  public static class LORVARELPurchaseExts {
    static readonly ASyncOneAtATimeQueue<TLPPurchase, Option<string>> consumeQueue =
      new ASyncOneAtATimeQueue
        <TLPPurchase, Option<string>
      >((purchase, promise) => {
        Action<Purchase> onSuccess = null;
        Action<string> onError = null;
        Action unsubscribe = () => {
          OpenIABEventManager.consumePurchaseSucceededEvent -= onSuccess;
          OpenIABEventManager.consumePurchaseFailedEvent -= onError;
        };
        onSuccess = _purchase => {
          unsubscribe();
          promise.tryComplete(Option<string>.None);
        };
        onError = error => {
          unsubscribe();
          promise.tryComplete(error.some());
        };

        OpenIABEventManager.consumePurchaseSucceededEvent += onSuccess;
        OpenIABEventManager.consumePurchaseFailedEvent += onError;

        OpenIAB.consumeProduct(new Purchase(purchase.openIABSerialized));
      });

    public static Future<Option<string>> consume(this TLPPurchase purchase) =>
      consumeQueue.query(purchase);
  }
}
#endif
