/*
 * Describes in-app purchase items that are edited in the Unity inspector: listing text, SKU, euro
 * price and a consumable flag. Validation hooks cap text lengths and normalize the SKU, and the
 * validate properties list human-readable errors. At purchase time, an IAP derives its platform
 * SKU and packs it, with the consumable flag and analytics id, into a PurchaseOrder. Subclasses
 * add amount fields, and totalAmount sums the base and extra amounts.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AdvancedInspector;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.Validation;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.Serialization;

namespace com.beltelor.ObroVia.Purchases {
    [Serializable, AdvancedInspector]
    public class IAPListing : IMB_OnValidate {
        [Help("titleHelp")] public string title = "";
        [Help("descriptionHelp")] public string description = "";
        const int MAX_LENGTH_TITLE = 55;
        const int MAX_LENGTH_DESCRIPTION = 80;
        HelpItem titleHelp { get => FieldValidations.strHelp(() => title, MAX_LENGTH_TITLE, true); }
        HelpItem descriptionHelp { get => FieldValidations.strHelp(() => description, MAX_LENGTH_DESCRIPTION); }

        public override string ToString() => $"{nameof(IAPListing)}[{nameof(title)}: {title}, {nameof(description)}: {description}]";

        /// <summary>
        /// Caps the title and description with trimTo, using the same limits the inspector help
        /// checks (55 and 80).
        /// </summary>
        public void OnValidate() {
            title = title.trimTo(MAX_LENGTH_TITLE);
            description = description.trimTo(MAX_LENGTH_DESCRIPTION);
        }

        /// <summary>
        /// Yields one error only when the title is empty or whitespace; otherwise it yields
        /// nothing.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> validate =>
            (title.Trim().isEmpty())
                .opt($"{nameof(title)} can't be empty").asEnum();
    }

    [Serializable, AdvancedInspector]
    public class IAP {
        public IAPListing defaultLanguageListing;

        [Help("androidSkuHelp")]
        public string androidSku;

        /// <summary>
        /// Matches any character that is not a lowercase letter, digit, underscore or dot.
        /// onValidate lowercases the SKU first, so "Gold Pack!" becomes "gold_pack_".
        /// </summary>
        [HideInInspector] public static readonly Regex androidSkuValidationRegex = new Regex("[^a-z0-9_\\.]");
        const int MAX_LENGTH_ANDROID_SKU = 141;
        /// <summary>
        /// When the length check reports no problem, the help shows a warning instead, so the
        /// inspector always flags edits to the SKU.
        /// </summary>
        HelpItem androidSkuHelp {
            get => FieldValidations.strHelp(() => androidSku, MAX_LENGTH_ANDROID_SKU, true)
                .mapVal(help => help.Type == HelpType.None
                    ? new HelpItem(HelpType.Warning, "Take care when changing this value, " +
                        "this is tied to Google Play purchases!")
                    : help
                );
        }

        /// <summary>
        /// Always the raw Android SKU, even on iPhone, where the purchase SKU carries a prefix.
        /// </summary>
        public string analyticsId { get => androidSku; }

        /// <summary>
        /// The inspector limits the price to 50 through 35000 cents, which is 0.50 to 350.00 euros.
        /// </summary>
        [RangeValue(50, 35000)] public int priceEuroCents = 50;
        [SerializeField] bool _consumable;
        public bool consumable { get => _consumable; }

        public override string ToString() {
            var consumableStr = consumable ? "consumable" : "permanent";
            return $"{nameof(IAP)}[{consumableStr}, sku: {androidSku}]";
        }

        public void onValidate() {
            defaultLanguageListing?.OnValidate();
            // HACK: Unity is not interested in properly initializing our fields.
            if (androidSku == null) androidSku = "";
            // The order is trim to 141 characters, then lowercase, then replace disallowed
            // characters with underscores, one for each.
            androidSku = androidSkuValidationRegex.Replace(
                androidSku.trimTo(MAX_LENGTH_ANDROID_SKU).ToLower(), "_"
            );
        }

        /// <summary>
        /// Combines the empty-SKU error with the listing's errors, and prefixes each listing error
        /// with the field name.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> validate =>
            new System.Collections.Generic.IEnumerable<string>[] {
                (androidSku.Trim().isEmpty()).opt($"{nameof(androidSku)} cannot be empty").asEnum(),
                defaultLanguageListing.validate.Select(s => $"{nameof(defaultLanguageListing)}: {s}")
            }.flatten();

        /// <summary>
        /// On iPhone, the bundle identifier is prepended, so bundle "a.b" with SKU "gems" gives
        /// "a.b.gems". Every other platform uses androidSku unchanged.
        /// </summary>
        public string skuForPlatform(RuntimePlatform platform) {
            switch (platform) {
                case RuntimePlatform.IPhonePlayer:
                    return $"{GeneratedBuildInfo.bundleIdentifier}.{androidSku}";
                default:
                    return androidSku;
            }
        }

        public string skuForCurrentPlatform => skuForPlatform(Application.platform);
        /// <summary>
        /// Uses the running platform's SKU, which matches skuForCurrentPlatform.
        /// </summary>
        public PurchaseOrder toPurchaseOrder => new PurchaseOrder(
            skuForPlatform(UnityEngine.Application.platform), consumable, analyticsId
        );
    }

    [Serializable, AdvancedInspector]
    public class IAPWithAmount : IAP {
        [SerializeField, FormerlySerializedAs("amount")] int _amount;
        public int amount { get => _amount; }
        public virtual int totalAmount => amount;
    }

    [Serializable, AdvancedInspector]
    public class IAPWithAmountAndExtraAmount : IAPWithAmount {
        [SerializeField, FormerlySerializedAs("extraAmount")] int _extraAmount;
        public int extraAmount { get => _extraAmount; }
        /// <summary>
        /// An amount of 100 with an extraAmount of 20 gives a totalAmount of 120.
        /// </summary>
        public override int totalAmount => amount + extraAmount;
    }
    
    /// <summary>
    /// Pairs an IAP with its asset path before validate has been checked.
    /// </summary>
    public struct UnvalidatedIAP {
        /// Path to the IAP relative to asset directory, for easy searches'n'replaces.
        /// Should not include `Assets` dir or `.asset` extension.
        public readonly string path;

        public readonly IAP iap;

        public UnvalidatedIAP(string path, IAP iap) {
            this.path = path;
            this.iap = iap;
        }
    }

    public struct PurchaseOrder {
        public readonly string sku;
        public readonly string analyticsId;
        public readonly bool consumable;

        /// <summary>
        /// The argument order (sku, consumable, analyticsId) differs from the field declaration
        /// order.
        /// </summary>
        public PurchaseOrder(string sku, bool consumable, string analyticsId) {
            this.sku = sku;
            this.consumable = consumable;
            this.analyticsId = analyticsId;
        }
    }
}
