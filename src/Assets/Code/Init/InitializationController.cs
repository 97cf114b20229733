/*
 * Runs the game's start-up as a Unity coroutine in four reported stages: it builds the ObroVia
 * services from the current platform's SKUs, then the models and a dialog factory, then batch
 * support, and finally hands these, together with the scene objects held by main, to
 * MainControllerDrasator.init and yields to it. Each stage is wrapped in start and finish calls on
 * stageReporting, and the first three yield null once so a frame passes before their work. An
 * unlocked-all flag derived from two persisted preferences is shared with the main controller.
 * Debug console commands are registered during model initialization.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using FK.Logic;
using UnityEngine;
using static FK.Logic.Defines;

namespace Assets.Code.Init {
  /// <summary>
  /// Its your job to report incremental progress of the initialization over stageReporting interface.
  /// </summary>
  public static class InitializationController {
    /// <summary>
    /// isLevelTestMode and configs are not read here; they are only forwarded to the main
    /// controller at the end.
    /// </summary>
    public static IEnumerator init(
      StageReporting<InitStageName> stageReporting, Main main, bool isLevelTestMode, FKRsGameConfig configs,
      ObroVia.AnalyticsDependencies analyticsDependencies,
      LazyVal<GreedyGameInstance> ggLazyInstance, ITiming timing, com.beltelor.TLPLib.Logger.ILog log
    ) {
      // unlockedAll starts false and is only ever ORed with new values, so once either
      // subscription delivers true it stays true for the session, even if that preference is later
      // set back to false.
      var unlockedAll = RxRef.a(false);
      // When the ALL_CONTENT_UNLOCKED define is set, the persisted purchase preference is bypassed
      // and a constant true is used.
      var purchasedAll = ALL_CONTENT_UNLOCKED ? RxRef.a(true) : PrefVal.player.boolean("purchased-all").toRxRef();
      var batchUnlockedAll = PrefVal.player.boolean("batch-unlocked-all").toRxRef();

      purchasedAll.subscribe(b => unlockedAll.value |= b);
      batchUnlockedAll.subscribe(b => unlockedAll.value |= b);

      var gameData = main.gameData;

      // Initialize ObroVia
      stageReporting.start(InitStageName.InitObroVia);
      // Yielding null lets a frame pass after the stage is reported as started, so anything
      // showing progress can update before the stage's work runs.
      yield return null;

      // ggManager is an option: it holds a manager only when the greedygame part is enabled and
      // the game runs in the editor or on Android, otherwise it is empty.
      var ggManager = (
        Parts.greedygame && (Application.isEditor || Application.platform == RuntimePlatform.Android)
      ).opt(() => 
        new GreedyGameLORVARELManager(ggLazyInstance.get, main.gameData.greedyGame)
      );
      // The check avoids building the interpolated string when debug logging is off.
      if (log.isDebug()) log.debug($"{nameof(GreedyGameLORVARELManager)}: {ggManager}");

      // Only the SKUs for the current platform are collected, because ObroVia takes them at
      // construction.
      var skus = gameData.allIAPs().Select(iap => iap.iap.skuForPlatform(Application.platform)).ToImmutableArray();

      // It's best for ObroVia to initialize here before anything else
      var obrovia = initObroVia(Future<LORVARELConfig>.unfulfilled, analyticsDependencies, timing, skus);

      /////////// CHARTBOOST INIT ///////////

      initChartboost();

      stageReporting.finish(InitStageName.InitObroVia);

      // Initialize Models
      stageReporting.start(InitStageName.ModelsInit);
      yield return null;

      // This depends on obrovia.iab and obrovia.analytics, so it must come after initObroVia.
      var modelsInitPart = new ModelsInitPart(gameData, obrovia.iab, obrovia.analytics, timing);
      // The factory creates dialogs from dialogPrefab on the foreground canvas and is shared by
      // the console commands, batch setup and the main controller.
      var dialogFactory = new DialogFactory(
        main.canvasForeground, main.gameData.gamePrefabs.dialogPrefab
      );

      registerToDConsole(main, log, dialogFactory);

      stageReporting.finish(InitStageName.ModelsInit);

      // Initialize BatchGame
      stageReporting.start(InitStageName.BatchInit);
      yield return null;

      // createBatchCfg returns an optional config and BatchSupport.init is applied only when one
      // is present. It is given the batch preference alone, not the combined unlockedAll flag.
      var batchOpt =
        BatchGameSupport.instance.createBatchCfg(modelsInitPart.wModels, batchUnlockedAll, obrovia.analytics, dialogFactory)
        .map(BatchSupport.init);

      stageReporting.finish(InitStageName.BatchInit);

      /////////// LORVARELAds Init ///////////
      stageReporting.start(InitStageName.LORVARELAdsInit);

      // This stage has no work, but it is still started and finished so the reported stage
      // sequence stays complete.
      stageReporting.finish(InitStageName.LORVARELAdsInit);

      // Already completed, so anything waiting on it proceeds at once.
      Future<Unit> noAdsDisabled = Future.successful(F.unit);

      // extract collapses the optional manager's logo future into the single value passed to the
      // main controller.
      var mainLogoTextureReplacement = ggManager.map(ggm => ggm.mainLogoF).extract();

      // Yielding the nested coroutine makes init finish only after the main controller's
      // initialization has finished.
      yield return MainControllerDrasator.init(
        // Controllers
        stageReporting, main.gameData.cast().to<DataForGameTypeDrasator>(), main.screens, obrovia.iab, main.rateUs,
        main.additionalButtonsPanel, main.background, main.noAds, isLevelTestMode, main.offerwallButtonPositions,
        main.menuTerrain, main.backgroundAudio, main.unlockScreens, main.unlockScreensWithAds,
        main.buyWholeGameScreens, unlockedAll, modelsInitPart, obrovia.analytics, batchOpt,
        // Configuration
        configs,
        // ad
        dialogFactory, noAdsDisabled, mainLogoTextureReplacement, ggManager
      );
    }

    private static void registerToDConsole(
      Main main, com.beltelor.TLPLib.Logger.ILog log, DialogFactory dialogFactory
    ) {
      // The handler is attached to onShow, so the commands are registered every time the console
      // is shown rather than once at start-up.
      DConsole.instance.onShow += delegate(DConsole console) {
        var reg = console.registrarFor("Game");
        reg.register("Short info dialog", () => dialogFactory.createShortInfo("Works fine!"));
        // The steps are defined in reverse, from 5 down to 2, so each step's Next button can refer
        // to the already defined following step. Only step 1 is shown right away. The text entered
        // in step 4 is logged and then shown under the title of step 5.
        reg.register("Chained dialog", () => {
          Act<string> step5 = input =>
            ModalDialog.run(
              "Step 5\n\n" + input,
              new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.GREEN, null).thiz().t(),
              dialogFactory.pool
            );
          Action step4 = () => ModalInputDialog
            .runInput(
              "Step 4", "Input things",
              F.these(
                new ModalInputDialog.ButtonData("Close", ModalDialog.ButtonColor.ORANGE, null),
                new ModalInputDialog.ButtonData("Next", ModalDialog.ButtonColor.GREEN, s => new ModalDialog.BA_Code(() => {
                  log.debug("Dialog input: " + s);
                  step5(s);
                }))
              ), dialogFactory.pool
            );
          Action step3 = () => ModalDialog.run(
            "Step 3",
            F.these(
              new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.ORANGE, null),
              new ModalDialog.ButtonData("Next", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(step4))
            ),
            dialogFactory.pool
          );
          Action step2 = () => ModalDialog.run(
            "Step 2",
            F.these(
              new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.ORANGE, null),
              new ModalDialog.ButtonData("Next", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(step3))
            ),
            dialogFactory.pool
          );
          ModalDialog.run(
            "Step 1",
            F.these(
              new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.ORANGE, null),
              new ModalDialog.ButtonData("Next", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(step2))
            ),
            dialogFactory.pool
          );
        });
      };
    }

    private static ObroVia initObroVia(
      Future<LORVARELConfig> lorvarelConfig, ObroVia.AnalyticsDependencies analyticsDependencies, ITiming timing,
      ImmutableArray<string> skus
    ) {
      // When PurchasesInitPart offers no options, the DoNotInitializeInitData instance is used
      // instead.
      var iap = PurchasesInitPart.iabOptions().getOrElse((TLPIAB.InitData) TLPIAB.DoNotInitializeInitData.instance);
      // The config future passed in from init is unfulfilled.
      var obrovia = new ObroVia(
        false, lorvarelConfig, iap, analyticsDependencies, skus, timing.some(), -1
      );

      // This is only used in the AnalyticsOnTrigger class which is a Unity monobehaviour and therefore it's hard to
      // pass in the constructor
      AnalyticsOnTrigger.analytics = obrovia.analytics;

      return obrovia;
    }

    private static void initChartboost() {
    }
  }
}
