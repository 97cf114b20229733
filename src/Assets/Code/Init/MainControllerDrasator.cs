/*
 * Builds the Drasator game's start-up pieces and hands them to the generic MainController
 * initialisation as three factories: one for the ads part, one for the screens part and one for
 * the purchases part. Before delegating, it creates the coin state, a fuel model, the energy and
 * coin views, the shop and daily-rewards screens, and the reactive flags that drive the coin-buy
 * button and the boost hint on car select. Reactive values built here, the coin model and the
 * buy-coins-screen promise are shared by the screens and purchases parts, so all of them see one
 * coin balance and one fuel model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using GreedyGame.Runtime;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using DG.Tweening;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Init {
  public class MainControllerDrasator : MainController<
    AdsInitPartFKRs,
    ScreensInitPartDrasator,
    PurchasesInitPartFKRs
  > {
    public static IEnumerator init(
      StageReporting<InitStageName> stageReporting,
      DataForGameTypeDrasator gameData, ScreensBinding screens, ITLPIAB iab, Option<RateUs> rateUs,
      RectTransform additionalButtonsPanel, SpriteRenderer background, UIClickForwarder noAds,
      bool isLevelTestMode, OfferwallButtonPositions offerwall, Ferr2DT_PathTerrain menuTerrain,
      AudioSource backgroundAudio, ImmutableArray<ItemUnlockScreen> unlockScreens,
      ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, IRxRef<bool> unlockedAll,
      ModelsInitPart modelsInitPart, LORVARELAnalytics analytics, Option<BatchOps> batchOpt,
      FKRsGameConfig gameConfig, DialogFactory dialogFactory,
      Future<Unit> noAdsDisabled,  
      Future<Texture2D> mainLogoTextureReplacement,
      Option<GreedyGameLORVARELManager> greedyGameManager
    ) {

      var gameState = new FKRsStateModel(
        BeltarixApi.videoAvailable,
        modelsInitPart.boostModels.Values.ToImmutableArray()
      );

      // True only once the store reports billing support with a defined inner value; a missing or
      // empty report keeps buying off.
      IRxVal<bool> billingSupportedForBuy = iab.billingSupported.toRxVal().map(
        opt => opt.flatten().isDefined
      );
      // The promise is fulfilled later by ScreensInitPartDrasator; until then this flag reads
      // false, so buying is not blocked before the screens exist.
      IRxVal<bool> buyCoins = Future<IRxVal<bool>>.async(out var inBuyCoinsScreenPromise).toRxVal(false);
      IRxVal<bool> purchasing = Future<IRxVal<bool>>.async(out Promise<IRxVal<bool>> purchasingPromise).toRxVal(false);
      // Buying coins is enabled only when billing works, the buy-coins screen is not open and no
      // purchase is running; for example, billing on, screen closed and purchasing true gives
      // false.
      var buyEnabled = billingSupportedForBuy.zip(buyCoins)
                                             .map(t => t._1 && !t._2)
                                             .zip(purchasing)
                                             .map(t => t._1 && !t._2);

      var notifications = new LocalNotifications(false);

      var fuelGameModel = new AdvancedGameModel(
        new AdvancedSettings(10, 180.seconds(), false)
      );
      // Both views are cloned under the additional buttons panel and bound to the shared fuel and
      // coin models, so later changes to those models show up in the views without further wiring.
      var gameEnergyView = gameData.currencyModule.GameEnergyView.clone(
        additionalButtonsPanel
      ).init(fuelGameModel.currentFuel, fuelGameModel.maxFuel);
      var gameCoinsView = gameData.currencyModule.gameCoinsView.clone(
        additionalButtonsPanel
      ).init(gameState.gameCoins.rx, buyEnabled);

      ShopScreen buyCoinsScreen = gameData.currencyModule.shopScreen.clone().init(
        fuelGameModel, dialogFactory
      );
      DailyRewards dailyRewards = gameData.currencyModule.dailyRewards.clone(
        screens.transform
      );

      // Once the no-ads option is withdrawn, the shop screen hides its no-ads offer; the handler
      // runs only when that future completes.
      void onNoAdsDisabled(Unit unit) {
        buyCoinsScreen.disableNoAds();
      }
      noAdsDisabled.onComplete(onNoAdsDisabled);

      // Display titles of the worlds, in world order, for the boost dialogs.
      var worldsNames = gameData.worlds.map(world => world.iapData.defaultLanguageListing.title);

      // car select screen boost message configuration
      DrasatorBoostModel boost = modelsInitPart.boostModels[DrasatorPlayUI.BoostType.BOOST];
      // The hint needs the second world (index 1) to have at least one completed level, the boost
      // to be at level 0 or below, and enough coins for its next upgrade.
      IRxVal<bool> boostsEnabled = modelsInitPart.wModels[1].levelsCompleted.map((l) => l > 0);
      IRxVal<bool> boostsPurchaseUnlocked = boost.level.map((l) => l <= 0);
      IRxVal<bool> userHasEnoughCoin = gameState.gameCoins.rx.map(c => c >= boost.priceForNextUpgrade());
      // For example, one level done in world 2, boost level 0, 500 coins and a price of 300 makes
      // the message visible; buying the boost raises its level and hides it.
      IRxVal<bool> unlockedMessageVisible = boostsEnabled.zip(boostsPurchaseUnlocked, userHasEnoughCoin).map(tpl => tpl._1 && tpl._2 && tpl._3);
      screens.carSelect.initBoosts(
        modelsInitPart.boostModels,
        dialogFactory,
        gameState.gameCoins,
        worldsNames,
        unlockedMessageVisible
      );

      // The base init calls these factories in order: ads first, then screens with the selected
      // world and the ads part, then purchases with the finished screens part.
      return init(
        stageReporting,
        gameData,
        screens,
        background,
        menuTerrain,
        backgroundAudio,
        modelsInitPart,
        () => new AdsInitPartFKRs(
          offerwall, noAds, modelsInitPart.wModels, analytics,
          unlockScreensWithAds, iab, Future.unfulfilled<LORVARELConfig>(), gameConfig, greedyGameManager
        ),
        (selectedWorld, ads) => new ScreensInitPartDrasator(
          gameData, modelsInitPart.wModels, screens, rateUs,
          additionalButtonsPanel, selectedWorld, isLevelTestMode, ads, menuTerrain,
          buyWholeGameScreens, analytics, iab, batchOpt, gameConfig, dialogFactory,
          gameState.gameCoins, gameCoinsView, buyCoinsScreen, inBuyCoinsScreenPromise,
          fuelGameModel, notifications, gameEnergyView, mainLogoTextureReplacement,
          modelsInitPart.boostModels, dailyRewards, gameState.dailyRewardsModel
        ),
        screensPart => {
          // The start event is sent only after the screens part exists, because it reports the
          // highest unlocked world level taken from that part.
          analytics.report(new AE_GameStartSession(
            Application.internetReachability,
             screensPart.highestWorldLevelUnlocked(),  gameState.gameCoins.coins
          ), false);

          // session start time
          var sessionStart = DateTime.Now;

          // network reachability
          var internetReachable = Application.internetReachability;
          
          // Refreshes the captured reachability every 10 seconds, so the end-of-session event
          // reports a value at most about that old; the callback returns true so the poll keeps
          // running.
          ASync.EveryXSeconds(
            10f, 
            () => {
              // check network reachability
              internetReachable = Application.internetReachability;  
              return true;
            }
          );

          // handle when user abandon the app
          // send game end analytics event 
          DrasatorAnalytics.onAppAbandoned.subscribe(_ =>
            analytics.report(new AE_GameEndSession(
              internetReachable,
              gameState.gameCoins.coins, 
              (DateTime.Now - sessionStart).toDuration(), screensPart.sc.active.value, screensPart.sc.adShownFromCurrentScreen
            ), false)
          );

          // The purchases part gets the same coin model, views and shop screen as the screens
          // part, so a purchase updates the balance the player sees; the refill-fuel IAP is set
          // through the initializer.
          var purchasesPart = new PurchasesInitPartFKRs(
            modelsInitPart.cModels, modelsInitPart.wModels,
            Future.unfulfilled<LORVARELAds>(), screens, gameData.gameIAPs,
            iab, screensPart, noAds, unlockedAll, unlockScreens, buyWholeGameScreens,
            analytics, gameConfig, dialogFactory,
            gameState.gameCoins, gameCoinsView, gameEnergyView,
            gameData.currencyModule.buyCoins, buyCoinsScreen, noAdsDisabled
          ) {
            refillFuelIap = gameData.refillFuel
          };

          return purchasesPart;
        }
      );
    }
  }
}
