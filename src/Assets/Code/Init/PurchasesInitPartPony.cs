/*
 * Passes everything to the shared base and, after the base billing setup, sends both the pony
 * screen's buy-all button and any click on a locked item into buyAllClicked.
 */
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  public class PurchasesInitPartPony : PurchasesInitPart {
    /// <summary>
    /// Kept to reach ponyScreen during billing setup; the base receives the same object through its
    /// constructor.
    /// </summary>
    readonly ScreensInitPartPony screenInitPart;

    public PurchasesInitPartPony(
      ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels, Future<LORVARELAds> adsF,
      ScreensBinding screens, GameType.GameIAPs iaps, ITLPIAB iab, ScreensInitPartPony screenInitPart,
      UIClickForwarder noAds, IRxRef<bool> unlockedAll, ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics,
      DialogFactory dialogFactory, Future<Unit> noAdsDisabled
    ) : base(
      cModels, wModels, adsF, screens, iaps, iab, screenInitPart, noAds, unlockedAll,
      unlockScreens, buyWholeGameScreens, analytics, dialogFactory, noAdsDisabled
    ) {
      this.screenInitPart = screenInitPart;
    }

    protected override void onBillingSupported(
      ITLPSupportedIAB iab, ImmutableArray<CarsSkinModel> cModels, ImmutableArray<WorldModel> wModels,
      ImmutableArray<ItemUnlockScreen> unlockScreens, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      UIClickForwarder noAds, LORVARELAnalytics analytics
    ) {
      base.onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
      var screen = screenInitPart.ponyScreen;
      // Buy all
      screen.buyAll.onClick.subscribe(_ => buyAllClicked(iab));
      // A locked item opens the same whole-game purchase as the buy-all button, but first reports
      // a button click, which the buy-all path does not.
      screen.onLockedItemClick.subscribe(_ => {
        analytics.report(new AE_UIButtonClick("Pony Locked Item"));
        buyAllClicked(iab);
      });
    }
  }
}
