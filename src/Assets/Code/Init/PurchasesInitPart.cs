/*
 * Wires in-app purchases into game startup: the constructor only stores the car, world, ads,
 * screen, analytics and dialog dependencies, and init then subscribes to reactive purchase flags
 * so that a purchase tears down ads and refreshes the world select screen. Once billing support
 * resolves, onBillingSupported hooks up the buy-one, buy-all and no-ads buttons, and the two
 * purchase handlers route through purchaseItem. purchaseItem completes a Future<bool> telling
 * whether a purchase record came back, reports analytics and consumes consumable items.
 * unlockedAll is the shared state: set true by the full-game purchase state or a successful
 * buy-all, and read to hide buy-all buttons and to temporarily unlock content.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace Assets.Code.Init {
  public class PurchasesInitPart {
    private readonly ImmutableArray<CarsSkinModel> cModels;
    private readonly ImmutableArray<WorldModel> wModels;
    private readonly Future<LORVARELAds> adsF;
    protected readonly ScreensInitPart screensPart;
    private readonly UIClickForwarder noAds;
    private readonly ScreensBinding screens;
    private readonly GameIAPs iaps;
    /// <summary>
    /// Shared full-game unlock flag; written by onBillingSupported and buyAllClicked, read by
    /// refreshPurchase and disableAdsRefs, so one change drives both button visibility and ad
    /// disabling.
    /// </summary>
    private readonly IRxRef<bool> unlockedAll;
    private readonly ImmutableArray<ItemUnlockScreen> unlockScreens;
    private readonly ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens;
    protected readonly LORVARELAnalytics analytics;
    protected readonly ITLPIAB tlpIab;
    protected readonly DialogFactory dialogFactory;
    /// <summary>
    /// Completing this future disables the no-ads option on every unlock screen and on the world
    /// select screen.
    /// </summary>
    protected readonly Future<Unit> noAdsDisabled;

    /// <summary>
    /// These pass-throughs read screensPart on each access instead of caching, so they reflect its
    /// current values.
    /// </summary>
    protected ScreenController sc { get { return screensPart.sc; } }
    protected bool useParentalGate { get { return screensPart.useParentalGate; } }
    protected IRxRef<WorldModel> selectedWorld { get { return screensPart.selectedWorld; } }

    public PurchasesInitPart(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens, GameIAPs iaps, ITLPIAB tlpIab, ScreensInitPart screenInitPart, UIClickForwarder noAds,
      IRxRef<bool> unlockedAll, ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics,
      DialogFactory dialogFactory, Future<Unit> noAdsDisabled
    ) {
      this.cModels = cModels;
      this.wModels = wModels;
      this.adsF = adsF;
      this.screensPart = screenInitPart;
      this.noAds = noAds;
      this.screens = screens;
      this.iaps = iaps;
      this.tlpIab = tlpIab;
      this.unlockedAll = unlockedAll;
      this.unlockScreens = unlockScreens;
      this.buyWholeGameScreens = buyWholeGameScreens;
      this.analytics = analytics;
      this.dialogFactory = dialogFactory;
      this.noAdsDisabled = noAdsDisabled;
    }

    /// <summary>
    /// Each call adds another full set of subscriptions, so it is meant to run once after
    /// construction.
    /// </summary>
    public virtual void init() {
      var refs = disableAdsRefs();
      {
        foreach (var disableAdsRef in refs) {
          // The subscriber runs refreshPurchase on every emitted value, false included; ads are
          // torn down only on true, and adsF.onComplete defers that until the ads future has
          // resolved.
          disableAdsRef.subscribe(purchased => {
            if (purchased) {
              adsF.onComplete(ads => ads.suicide());
            }
            refreshPurchase(unlockedAll, screens.worldSelect, wModels, cModels);
          });
        }
      }

      noAdsDisabled.onComplete(_ => {
        {
          foreach (var unlockScreen in unlockScreens) unlockScreen.disableNoAds();
          screens.worldSelect.disableNoAds();
        }
      });

      // billingSupported yields an option; when it is empty no purchase buttons are wired and
      // buyOneItem keeps whatever active state it already had.
      tlpIab.billingSupported.onComplete(supportedOpt => {
        foreach (var supported in supportedOpt) {
          onBillingSupported(
            supported, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics
          );
        }
      });
    }

    protected virtual void onBillingSupported(
      ITLPSupportedIAB iab,
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      // When every world and car is already unlocked, the buy-all wiring and full-game price
      // display are skipped; the buy-one buttons, buy-all click handlers and no-ads handler below
      // are still wired.
      if (!boughtEverythingSeparately(wModels, cModels)) {
        unlockedAll.subscribe(purchased => {
          // The separate-purchase check is repeated on each change because items can be bought one
          // by one after this subscription starts; both flags passed to buyAllSetActive get the
          // same value.
          var active = !purchased && !boughtEverythingSeparately(wModels, cModels);
          screensPart.buyAllSetActive(active, active, buyWholeGameScreens, screens);
        });
        iab.purchaseState(iaps.fullGame.skuForPlatform(Application.platform))
          .subscribe(purchased => {
            // Only ever sets the flag to true, so a false purchase state never revokes an unlock
            // set elsewhere.
            if (purchased) unlockedAll.value = true;
          });

        var fullGamePurchase = iab.getPurchase(iaps.fullGame.skuForPlatform(Application.platform));
        foreach (var itemUnlockScreen in unlockScreens)
          itemUnlockScreen.setAllContentPrice(fullGamePurchase);
      }

      foreach (var unlockScreen in unlockScreens)
        unlockScreen.buyOneItem.gameObject.SetActive(true);

      foreach (var buyWholeGameScreen in buyWholeGameScreens)
        buyWholeGameScreen.buyAllContent.onClick.subscribe(_ => buyAllClicked(iab));

      noAds.onClick.subscribe(_ => {
        analytics.report(new AE_UIButtonClick("No-ads-button"), false);
        buyNoAds(iab, useParentalGate, analytics, sc, iaps, screens, dialogFactory);
      });
    }

    /// <summary>
    /// On success marks everything unlocked and returns to the world select screen; on failure the
    /// only feedback is the dialog shown inside purchaseItem.
    /// </summary>
    protected void buyAllClicked(ITLPSupportedIAB iab) {
      analytics.report(new AE_UIButtonClick("Buy All", sc.active.value.analyticsScreenName), false);
      purchaseItem(sc, useParentalGate, analytics, iab, iaps.fullGame.toPurchaseOrder, screens, dialogFactory)
        .onComplete(success => {
          if (success) {
            unlockedAll.value = true;
            sc.backTo(screens.worldSelect);
          }
        });
    }

    /// <summary>
    /// The editor check comes first, so editor init data is returned even when the target is iOS or
    /// Android. Android needs a non-empty public key from build info; without it an error is logged
    /// and none is returned, as for any other platform.
    /// </summary>
    public static Option<TLPIAB.InitData> iabOptions() {
      var platform = AppUtils.targetPlatform;
      if (Application.isEditor) return TLPIAB.EditorInitData.instance.some<TLPIAB.InitData>();
      if (platform == AppTargetPlatform.IOS) return TLPIAB.IOSInitData.instance.some<TLPIAB.InitData>();
      if (platform == AppTargetPlatform.ANDROID) {
        var optToInit = GeneratedBuildInfo.androidPublicKey.nonEmptyOpt().map(key => (TLPIAB.InitData)new TLPIAB.AndroidInitData(key));
        if (optToInit.isEmpty) Log.error("Null or empty android public key!");
        return optToInit;
      }
      return F.none<TLPIAB.InitData>();
    }

    // Method must reset purchasable content to purchased state if user 'knows' that
    // content is purchased, otherwise player can see old state, where content is
    // not purchased yet.
    private static void refreshPurchase(
      IRxRef<bool> unlockedAll, WorldSelectScreen worldSelectScreen, ImmutableArray<WorldModel> wModels,
      ImmutableArray<CarsSkinModel> cModels
    ) {
      // Only the full-game flag triggers unlockTemporary here; individual purchases on their own
      // leave the models untouched.
      if (!unlockedAll.value) return;
      {
        foreach (var w in wModels) w.unlockTemporary();
        foreach (var c in cModels) c.unlockTemporary();
        worldSelectScreen.refresh();
      }
    }

    /// <summary>
    /// With empty wModels and cModels, All returns true for both, so this reports true and
    /// onBillingSupported skips the buy-all wiring.
    /// </summary>
    private static bool boughtEverythingSeparately(
      ImmutableArray<WorldModel> wModels, ImmutableArray<CarsSkinModel> cModels
    ) => isEveryWorldBought(wModels) && isEveryCarBought(cModels);

    protected static bool isEveryWorldBought(ImmutableArray<WorldModel> wModels) =>
      wModels.All(w => w.isUnlocked.value);

    protected static bool isEveryCarBought(ImmutableArray<CarsSkinModel> cModels) =>
      cModels.All(c => c.isUnlocked.value);

    public static Future<bool> purchaseItem(
      ScreenController sc, bool parentalGate, LORVARELAnalytics analytics, ITLPSupportedIAB iab,
      PurchaseOrder order, ScreensBinding screens, DialogFactory factory
    ) {
      // Future.a hands over a promise that is completed once the purchase future resolves: true
      // when a TLPPurchase came back, false when the option is empty.
      return Future.a<bool>(promise => {
        Action buyAction = () => {
          Future<Option<TLPPurchase>> future = TLPIAB.purchased(iab.purchaseProduct(order.sku));
          future.onComplete(
            opt => {
              analytics.report(new AE_IAPPurchase(order.analyticsId, opt.isDefined), false);
              if (opt.isEmpty) factory.createShortInfo("Purchase failed\nPlease try again later.", "Close", ModalDialog.ButtonColor.ORANGE, 200f, null);

              // The promise completes before consumption starts, so callers see success without
              // waiting for consume; a failed consume is only logged as a warning and does not
              // change the result.
              promise.complete(opt.isDefined);

              if (order.consumable) {
                foreach (var tlpPurchase in opt) {
                  tlpPurchase.consume().onComplete(errorOpt => {
                    foreach (var error in errorOpt) {
                      if (Log.isWarn) Log.warn($"Failed consumption of {tlpPurchase}: {error}");
                    }
                  });
                }
              }

              // The user is recorded as having made an IAP only when a purchase record came back.
              if (opt.isDefined) DrasatorPrefs.instance.userMadeAnIAP();
            }
          );
        };
        buyAction();
      });
    }


    /// <summary>
    /// On success goes back one screen; removing ads is left to the no-ads everBeenPurchased
    /// subscription set up in init.
    /// </summary>
    private static void buyNoAds(
      ITLPSupportedIAB iab, bool useParentalGate, LORVARELAnalytics analytics, ScreenController sc,
      GameIAPs iaps, ScreensBinding screens, DialogFactory factory
    ) {
      purchaseItem(sc, useParentalGate, analytics, iab, iaps.noAds.toPurchaseOrder, screens, factory)
        .onComplete(success => {
          if (success) sc.back();
        });
    }

    /// <summary>
    /// Supplies each car's and each world's everBeenPurchased, then the no-ads purchase flag and
    /// unlockedAll, in that order; being virtual, a subclass can change which flags init subscribes
    /// to.
    /// </summary>
    protected virtual IEnumerable<IRxVal<bool>> disableAdsRefs() =>
      cModels.Select(c => c.purchaseInfo.everBeenPurchased)
        .Concat(wModels.Select(w => w.purchaseInfo.everBeenPurchased))
        .Concat(tlpIab.getPurchase(iaps.noAds.skuForCurrentPlatform).everBeenPurchased)
        .Concat(unlockedAll.asVal);
  }
}
