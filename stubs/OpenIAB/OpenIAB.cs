// Stand-in for the OpenIAB billing plug-in (OnePF). Billing is supported and answers unpaid: no
// purchase is owned and buying ends as cancelled by the user. Only a test's own call to
// OpenIAB.StandIn.own may make a sku owned. Answers come as OpenIABEventManager events on the
// engine's next frame, and only while an OpenIABEventManager is in the scene, as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace OnePF {
  public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }
  public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

  public class Options {
    public string[] prefferedStoreNames = new string[0];
    public string[] availableStoreNames = new string[0];
    public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    public OptionsVerifyMode verifyMode;
    public SearchStrategy storeSearchStrategy;
  }

  public static class OpenIAB_Android {
    public const string STORE_GOOGLE = "com.google.play";
  }

  public class SkuDetails {
    public string Sku { get; }
    public string Price { get; }

    public SkuDetails(string sku, string price) {
      Sku = sku;
      Price = price;
    }
  }

  public class Purchase {
    public string Sku { get; private set; }
    /// <summary>0 purchased, 1 cancelled, 2 refunded.</summary>
    public int PurchaseState { get; private set; }

    Purchase() {}

    public Purchase(string json) {
      using (var doc = JsonDocument.Parse(json)) {
        Sku = doc.RootElement.GetProperty("sku").GetString();
        PurchaseState = doc.RootElement.GetProperty("purchaseState").GetInt32();
      }
    }

    public static Purchase CreateFromSku(string sku) => new Purchase { Sku = sku };

    public string Serialize() => JsonSerializer.Serialize(new Dictionary<string, object> {
      { "sku", Sku }, { "purchaseState", PurchaseState }
    });
  }

  public class Inventory {
    readonly List<SkuDetails> skus;
    readonly List<Purchase> purchases;

    public Inventory(List<SkuDetails> skus, List<Purchase> purchases) {
      this.skus = skus;
      this.purchases = purchases;
    }

    public List<SkuDetails> GetAllAvailableSkus() => skus;
    public List<Purchase> GetAllPurchases() => purchases;
  }

  public class OpenIABEventManager : MonoBehaviour {
    internal static OpenIABEventManager instance;

    // The failures the stand-in never has are still there for the game to listen to.
#pragma warning disable CS0067
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;
#pragma warning restore CS0067

    void Awake() => instance = this;

    internal static void billingSupported() => billingSupportedEvent?.Invoke();
    internal static void queryInventorySucceeded(Inventory inventory) => queryInventorySucceededEvent?.Invoke(inventory);
    internal static void purchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
    internal static void purchaseFailed(int errorCode, string error) => purchaseFailedEvent?.Invoke(errorCode, error);
    internal static void consumePurchaseSucceeded(Purchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
    internal static void transactionRestored(string sku) => transactionRestoredEvent?.Invoke(sku);
  }

  public static class OpenIAB {
    /// <summary>The user cancelled the purchase (OpenIAB's error code).</summary>
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = -1005;

    static readonly HashSet<string> owned = new HashSet<string>();

    /// <summary>Stand-in only: what the billing service answers, set by a test.</summary>
    public static class StandIn {
      /// <summary>From now on the sku counts as bought: listed as owned and bought at once.</summary>
      public static void own(string sku) => owned.Add(sku);
      /// <summary>Back to unpaid: nothing owned.</summary>
      public static void reset() => owned.Clear();
    }

    static void answer(Action send) => Frames.onMainThread(() => {
      if (OpenIABEventManager.instance) send();
    });

    public static void enableDebugLogging(bool enabled, string tag) {}

    public static void init(Options options) => answer(OpenIABEventManager.billingSupported);

    public static void queryInventory(string[] inAppSkus) {
      var purchases = inAppSkus.Where(owned.Contains).Select(Purchase.CreateFromSku).ToList();
      answer(() => OpenIABEventManager.queryInventorySucceeded(new Inventory(new List<SkuDetails>(), purchases)));
    }

    public static void purchaseProduct(string sku, string developerPayload = "") {
      if (owned.Contains(sku)) answer(() => OpenIABEventManager.purchaseSucceeded(Purchase.CreateFromSku(sku)));
      else answer(() => OpenIABEventManager.purchaseFailed(BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled."));
    }

    public static void restoreTransactions() {
      foreach (var sku in owned.ToArray()) answer(() => OpenIABEventManager.transactionRestored(sku));
    }

    public static void consumeProduct(Purchase purchase) {
      owned.Remove(purchase.Sku);
      answer(() => OpenIABEventManager.consumePurchaseSucceeded(purchase));
    }
  }
}
