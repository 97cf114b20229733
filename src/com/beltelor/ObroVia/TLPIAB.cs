/*
 * Defines the store-neutral purchase model and the entry points for in-app billing. TLPSku and
 * TLPPurchase are built from OpenIAB objects by RealTLPIABExts, SKUWithPurchase pairs them, and
 * create hands the SKU list and analytics to RealTLPIAB. The InitData classes only select a
 * platform: those that also derive from SupportedPlatformInitData make RealTLPIAB configure and
 * start OpenIAB, while DoNotInitializeInitData does not.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Functional.Matching;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using OnePF;
using Object = UnityEngine.Object;

namespace com.beltelor.ObroVia {
  [PublicAPI] public struct TLPSku : IEquatable<TLPSku> {
    public readonly string sku, price;

    public TLPSku(string sku, string price) {
      this.sku = sku;
      this.price = price;
    }

    public override string ToString() => $"{nameof(TLPSku)}[" +
      $"{nameof(sku)}: {sku}, " +
      $"{nameof(price)}: {price}" +
    "]";

    /// <summary>
    /// Both fields compare ordinally and two nulls are equal, so entries with the same sku but a
    /// different price string are not equal.
    /// </summary>
    public bool Equals(TLPSku other) =>
      string.Equals(sku, other.sku) && string.Equals(price, other.price);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is TLPSku && Equals((TLPSku) obj);
    }

    /// <summary>
    /// Null fields count as 0, so a default TLPSku hashes to 0; the 397 multiplier keeps swapped
    /// values from colliding as a plain XOR would, and unchecked lets the product wrap even in a
    /// checked build.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        return ((sku != null ? sku.GetHashCode() : 0) * 397) ^
               (price != null ? price.GetHashCode() : 0);
      }
    }

    public static bool operator ==(TLPSku left, TLPSku right) => left.Equals(right);

    public static bool operator !=(TLPSku left, TLPSku right) => !left.Equals(right);
  }

  /// <summary>
  /// openIABSerialized - the purchase as serialized by OpenIAB.
  /// </summary>
  [PublicAPI] public struct TLPPurchase {
    public enum State { 
      PURCHASED,
      CANCELLED,
      REFUNDED
    };

    public readonly string sku, openIABSerialized;
    public readonly State state;

    public TLPPurchase(string sku, State state, string openIABSerialized) {
      this.sku = sku;
      this.state = state;
      this.openIABSerialized = openIABSerialized;
    }
  }

  [PublicAPI] public struct SKUWithPurchase {
    public readonly TLPSku sku;
    public readonly Option<TLPPurchase> purchase;

    public SKUWithPurchase(TLPSku sku, Option<TLPPurchase> purchase) {
      this.sku = sku;
      this.purchase = purchase;
    }

    /// <summary>
    /// Only the PURCHASED state counts; a missing purchase, CANCELLED or REFUNDED all give false.
    /// </summary>
    public bool isPurchased => purchase.fold(false, p => p.state == TLPPurchase.State.PURCHASED);
  }

  [PublicAPI] public static class PrefStoredPurchaseProviderExts {
    [Pure] public static IRxVal<bool> purchaseState(
      this IPrefStoredPurchaseProvider provider, string sku
    ) => provider.getPurchase(sku).everBeenPurchased;
  }

  /// <summary>
  /// Instance object will be added to the scene.
  /// </summary>
  [PublicAPI] public static partial class TLPIAB {
    [Pure]
    public static ITLPIAB create(
      LORVARELAnalytics analytics, InitData opts,
      ImmutableArray<string> skus
    ) => new RealTLPIAB(analytics, opts, skus);

    /// <summary>
    /// A completed none stays none, and any purchase whose state is not PURCHASED becomes none.
    /// </summary>
    [Pure]
    public static Future<Option<TLPPurchase>> purchased(
      this Future<Option<TLPPurchase>> fgp
    ) => fgp.map(opt => opt.filter(gp => gp.state == TLPPurchase.State.PURCHASED));

    public class DoNotInitializeInitData : InitData {
      /// <summary>
      /// The private constructor leaves the static instance as the only object of this marker type.
      /// </summary>
      DoNotInitializeInitData() {}
      public static readonly DoNotInitializeInitData instance = new DoNotInitializeInitData();
    }

    public class IOSInitData : SupportedPlatformInitData, InitData {
      IOSInitData() { }
      public static readonly IOSInitData instance = new IOSInitData();
    }

    public class AndroidInitData : SupportedPlatformInitData, InitData {
      public readonly string publicKey;

      /// <summary>
      /// The key is registered for the Google store when the OpenIAB options are built.
      /// </summary>
      public AndroidInitData(string publicKey) {
        this.publicKey = publicKey;
      }
    }

    public class EditorInitData : SupportedPlatformInitData, InitData {
      EditorInitData() {}
      public static readonly EditorInitData instance = new EditorInitData();
    }
  }
}
