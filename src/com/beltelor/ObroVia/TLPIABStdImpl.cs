/*
 * Wires in-app billing to OpenIAB. The constructor creates a future fed by initListeners, which
 * subscribes to the billing-supported and not-supported events, and then, only for
 * supported-platform init data, builds platform options and calls OpenIAB.init. Whichever event
 * arrives resolves the future with a RealSupportedTLPIAB or none. Stored purchases are kept per
 * sku in a dictionary shared by getPurchase and internal callers.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Functional.Matching;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using OnePF;
using UnityEngine;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// Implementation based off of OpenIAB-Unity.
  /// </summary>
  internal class RealTLPIAB : ITLPIAB, IPrefStoredPurchaseProvider {
    public const string TAG = "TLPIAB";

    public Future<Option<RealSupportedTLPIAB>> _billingSupported { get; }
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; }

    private readonly Dictionary<string, RealPrefStoredPurchase> purchases = 
      new Dictionary<string, RealPrefStoredPurchase>();

    public RealTLPIAB(
      Analytics.LORVARELAnalytics analytics, TLPIAB.InitData opts,
      ImmutableArray<string> skus
    ) {
      _billingSupported = Future.a<Option<RealSupportedTLPIAB>>(p => initListeners(p, analytics, skus));
      // Public view of the same future, with the concrete type upcast to the interface.
      billingSupported = _billingSupported.map(o => o.map(iab => (ITLPSupportedIAB) iab));
      
      foreach (var initData in F.opt(opts as TLPIAB.SupportedPlatformInitData)) 
        init(initData);
    }

    static void init(TLPIAB.SupportedPlatformInitData opts) {
      OpenIAB.enableDebugLogging(Log.isDebug, $"[{TAG}]");

      // Android gets only the Google store with the supplied public key, iOS only the App Store,
      // and the editor default options; verification and store search strategy are then set the
      // same for all three.
      var options = opts.match().returning<Options>()
        .@when<TLPIAB.AndroidInitData>(ao => {
          var o = new Options {
            prefferedStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE},
            availableStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE}
          };
          o.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, ao.publicKey);
          return o;
        })
        .@when<TLPIAB.IOSInitData>(_ => new Options {
          prefferedStoreNames = new[] {"appstore"},
          availableStoreNames = new[] {"appstore"}
        })
        .@when<TLPIAB.EditorInitData>(_ => new Options())
        .get();

      options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
      options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

      OpenIAB.init(options);
    }

    private void initListeners(
      Promise<Option<RealSupportedTLPIAB>> billingSupported,
      LORVARELAnalytics analytics, ImmutableArray<string> skus
    ) {
      // Declared before the handlers so each can call it, and assigned before subscribing, so it
      // is set when any event fires; the first event removes both handlers, so the promise is
      // completed once.
      System.Action unsubscribe = null;
      
      System.Action onBillingSupported = () => {
        unsubscribe();
        if (Log.isInfo) Log.info($"[{TAG}] Billing is supported.");
        billingSupported.complete(new RealSupportedTLPIAB(this, analytics, skus).some());
      };

      System.Action<string> onBillingNotSupported = error => {
        unsubscribe();
        if (Log.isInfo) Log.info($"[{TAG}] Billing is not supported: {error}");
        billingSupported.complete(F.none<RealSupportedTLPIAB>());
      };

      unsubscribe = () => {
        OpenIABEventManager.billingSupportedEvent -= onBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= onBillingNotSupported;
      };

      OpenIABEventManager.billingSupportedEvent += onBillingSupported;
      OpenIABEventManager.billingNotSupportedEvent += onBillingNotSupported;

      // Without this, no listeners will get called.
      new GameObject().AddComponent<OpenIABEventManager>();
    }

    public IPrefStoredPurchase getPurchase(string sku) => _getPurchase(sku);
    internal RealPrefStoredPurchase _getPurchase(string sku) {
      if (string.IsNullOrEmpty(sku))
        throw new System.ArgumentException($"[{TAG}] sku cannot be empty", "sku");
      // Every instance for a sku reads the same pref key, so the cache gives callers one shared
      // object holding both the flag and the details.
      return purchases.getOrUpdate(sku, () => new RealPrefStoredPurchase(sku));
    }
  }

  public static class RealTLPIABExts {
    public static TLPSku toTlp(this SkuDetails sku) => new TLPSku(sku.Sku, sku.Price);
    /// <summary>
    /// The cast maps the integer state by value: 0 to PURCHASED, 1 to CANCELLED, 2 to REFUNDED.
    /// </summary>
    public static TLPPurchase toTlp(this Purchase purchase) => new TLPPurchase(
      purchase.Sku,
      (TLPPurchase.State) purchase.PurchaseState,
      purchase.Serialize()
    );
  }
}
