/*
 * Adds fuel to the base screen flow: each successful level load spends fuel, a win can grant fuel,
 * and refill events restore it for free, through a purchase or by a rewarded ad. The constructor
 * builds the fuel model from the advanced config, and init hands that model to advanced elements
 * in every screen. With zero fuel, loading is refused and the player returns to level select with
 * the refill panel open.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  // ScreensInitPart for advanced version of the game.
  // Adds fuel logic.
  public class ScreensInitPartAdvanced : ScreensInitPart {
    public readonly DataForGameTypeAdvanced gameData;
    public readonly AdvancedGameModel model;
    public readonly LevelSelectScreenAdvanced levelSelect;
    public readonly bool isLevelTestMode;
    string fuelRefuelPrice = "N/A";

    public ScreensInitPartAdvanced(
      DataForGameTypeAdvanced gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens,
      Option<RateUs> rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, AdvancedGameConfig gameConfig, DialogFactory dialogFactory, Future<Texture2D> mainLogoTextureReplacement
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, gameConfig.mapVal(c => (GameConfigBase) c), dialogFactory, mainLogoTextureReplacement
    ) {
      this.gameData = gameData;
      this.isLevelTestMode = isLevelTestMode;
      // Assumes the level-select binding currently holds the advanced screen; any other type
      // throws an invalid cast here.
      levelSelect = (LevelSelectScreenAdvanced) screens.levelSelect.currentScreen;
      model = new AdvancedGameModel(gameConfig.mapVal(c => c.advancedSettings));
    }

    public override void init() {
      base.init();
      // Passing true also collects elements on inactive objects, so screens hidden at startup
      // still get the model.
      var advancedScreenElements = screens.allScreens.SelectMany(screen => screen.GetComponentsInChildren<IAdvancedScreenElement>(true));
      foreach (var el in advancedScreenElements) el.initAdvanced(model);
    }

    protected override void onLevelCompleted(LevelCompletedData data, Option<uint> nextWorldUnlocked) {
      // Fuel is granted before the base handling runs, and only for a win while the config enables
      // win rewards.
      if (data.won && model.rewardFuelOnWin) model.gotFuel();
      base.onLevelCompleted(data, nextWorldUnlocked);
    }

    protected override bool hideBackButton(Screen s) => base.hideBackButton(s) || s is PlayScreen;

    protected override bool handleScreenEvent(ScreenEvent evt) {
      // The option from the cast has a value only for refill events, so this loop runs at most
      // once; other events fall through to the base handler.
      foreach (var refillClicked in F.opt(evt as ScreenEventRefillClicked)) {
        if (refillClicked.mode == ScreenEventRefillClicked.Mode.Free) model.fullRefill();
        else if (refillClicked.mode == ScreenEventRefillClicked.Mode.Buy) {
          // Billing support is an optional inside an optional; either level missing shows the
          // connection dialog. The purchase completes later, and fuel is refilled only on success.
          iab.billingSupported.value.flatMap(a => a)
             .voidFold(
                () => dialogFactory.createShortInfo("Connection problem.\nTry again later.", "Close", ModalDialog.ButtonColor.ORANGE),
                _iab => {
                  PurchasesInitPart.purchaseItem(sc, false, analytics, _iab, gameData.refillFuel.toPurchaseOrder, screens, dialogFactory)
                    .onComplete(success => {
                      if (success) {
                        model.fullRefill();
                      }
                    });
                }
              );
        }
        else if (refillClicked.mode == ScreenEventRefillClicked.Mode.WatchAd) {
          // With no ads or no rewarded video, an info dialog is shown; a watched video grants fuel
          // and closes the refill panel.
          adsPart.ads.value.flatMap(ads => ads.showIncentivized()).voidFold(
            () => dialogFactory.createShortInfo("No videos available.\nTry again later.", "Close", ModalDialog.ButtonColor.ORANGE),
            f => f.onComplete(success => {
              if (success) {
                model.gotFuel();
                levelSelect.hideRefillPanel();
              }
            })
          );
        }
        else {
          Log.error($"Unknown mode '{refillClicked.mode}' for {refillClicked}!");
          // An unknown mode counts as unhandled, while the known modes report handled at once,
          // before any purchase or ad finishes.
          return false;
        }
        return true;
      }

      return base.handleScreenEvent(evt);
    }

    protected override void nextLevel(string screenName) {
      // Instead of loading the next level, this returns to level select and opens the next level's
      // info panel.
      sc.back();
      levelSelect.showLevelInfoPanel(selectedLevelNumber.next);
    }

    protected override bool loadSelectedLevel(bool restarted, string screenName) {
      var outOfFuel = model.currentFuel.value == 0;
      if (outOfFuel) {
        sc.backTo(screens.levelSelect, null);
        levelSelect.showRefillPanel();
        return false;
      }
      else {
        var loaded = base.loadSelectedLevel(restarted, screenName);
        // Fuel is spent only after the base load succeeds, so a failed load costs nothing.
        if (loaded) model.useFuel();
        return loaded;
      }
    }
  }
}
