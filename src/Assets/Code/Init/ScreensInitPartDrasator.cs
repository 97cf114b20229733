/*
 * Connects the Drasator game mode's screens to its fuel, boost, daily reward, mission, achievement
 * and analytics models, building on the shared FKR screens part. The constructor does most of the
 * work. It runs screenAction again on every screen once refillEnergyModel is assigned, and it
 * subscribes to fuel changes for out-of-energy reports and full-tank notifications. It also spawns
 * a promo floater on the start and level-finished screens, wires sign-in, leaderboard and unlock
 * tracking, and registers debug console commands. The overrides then block level loading when fuel
 * is empty, route refill, mission and daily-reward screen events, and report race analytics. The
 * floater flags are shared between the constructor's handlers, the back check and the race-end
 * report in onLevelCompleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.android.content.pm;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Screen = Assets.Code.Screens.Screen;
// ReSharper disable UnusedVariable
namespace Assets.Code.Init {
  public class ScreensInitPartDrasator : ScreensInitPartFKR {
    readonly DataForGameTypeDrasator gameData;
    public AdvancedGameModel refillEnergyModel;
    public readonly bool isLevelTestMode;
    public DailyRewards dailyRewards;

    readonly DailyRewardsModel dailyRewardsModel;

    public static readonly string fuelNotificationProfile = "fuel_full";
    const string FUEL_NOTIFICATION_TITLE = "Speed Racing";
    const string FUEL_NOTIF_BEGINNING = "Your fuel tank is full! ";
    /// <summary>
    /// Each scheduled notification gets one entry picked at random, appended after
    /// FUEL_NOTIF_BEGINNING; if random() yields none, an empty string is appended instead.
    /// </summary>
    readonly string[] fuel_notif_descriptions = {
      "Drasator Bheem is waiting!",
      "Drasator Bheem and his friends are waiting!",
      "Come and beat the high scores!",
      "Lots of exploring to do!",
      "What are you waiting for!?"
    };

    readonly GameEnergyView gameEnergyView;
    readonly GpsAchievements achievements;
    /// <summary>
    /// Stored in player prefs, so only the first time fuel reaches zero across all sessions is
    /// reported as AE_FirstOutOfEnergyEvent; every later zero reports AE_OutOfEnergyEvent.
    /// </summary>
    Ref<bool> outOfEnergyHappened = PrefVal.player.boolean("out_of_energy_happened", false);

    WorldLevelId currentWorldLevel;

    ImmutableArray<WorldModel> wModels;
    /// <summary>
    /// Cleared on every screen change and set when the current floater is tapped; onLevelCompleted
    /// passes it into the AE_RaceEnd report.
    /// </summary>
    bool jaltavanFloaterTapped;
    /// <summary>
    /// True from a floater tap until the promo overlay's download or close button destroys it; the
    /// back check registered in the constructor returns this value.
    /// </summary>
    bool jaltavanAnimationRunning;

    public ScreensInitPartDrasator(
      DataForGameTypeDrasator gameData, ImmutableArray<WorldModel> wModels,
      ScreensBinding screens, Option<RateUs> rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt, FKRsGameConfig gameConfig,
      DialogFactory dialogFactory, GameCoinsModel gameCoins, GameCoinsView gameCoinsView, ShopScreen shopScreen,
      Promise<IRxVal<bool>> inBuyScreenPromise, AdvancedGameModel refillEnergyModel, LocalNotifications notifications,
      GameEnergyView gameEnergyView, Future<Texture2D> mainLogoTextureReplacement, Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels, DailyRewards dailyRewards, DailyRewardsModel dailyRewardsModel)
      : base(
        gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
        menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, gameConfig, dialogFactory, gameCoins,
        gameCoinsView, shopScreen, dailyRewards, inBuyScreenPromise, mainLogoTextureReplacement) {
      this.wModels = wModels;
      this.gameData = gameData;
      this.isLevelTestMode = isLevelTestMode;
      // Must be assigned before the screenAction loop below, because screenAction hands this field
      // to every IAdvancedScreenElement it finds.
      this.refillEnergyModel = refillEnergyModel;
      // The base part set up the screens before the fuel model was here to hand to them.
      foreach (var screen in screens.allScreens) screenAction(screen);
      this.gameEnergyView = gameEnergyView;
      this.dailyRewards = dailyRewards;
      this.dailyRewardsModel = dailyRewardsModel;
      // highestWorldLevelUnlocked is passed as a method group, not called, so dailyRewards can ask
      // for the current value later.
      dailyRewards.init(dailyRewardsModel, gameCoinsView, gameCoins, analytics, sc, highestWorldLevelUnlocked);

      screens.play.initDrasator(boostModels);

      // register notifications for energy
      refillEnergyModel.currentFuel.changes().subscribe(fuel => {
        // Only a new fuel value of zero triggers a report. The event carries the selected world's
        // default-language title and level number as they are at that moment.
        if (fuel._2 == 0) {
          if (!outOfEnergyHappened.value) {
            analytics.report(new AE_FirstOutOfEnergyEvent(
              selectedWorld.value.binding.iapData.defaultLanguageListing.title, selectedLevelNumber.value), false);
            outOfEnergyHappened.value = true;
          } else {
            analytics.report(new AE_OutOfEnergyEvent(selectedWorld.value.binding.iapData.defaultLanguageListing.title,
              selectedLevelNumber.value), false);
          }
        }
      });
      refillEnergyModel.currentFuel.changes().subscribe(fuel => {
        // Runs when the first tuple value exceeds the second, that is when fuel drops, for example
        // from 3 to 2 if the pair is previous then new. Notifications are cancelled and one is
        // scheduled for durationToFullyRefill, so the pending full-tank reminder always follows
        // the latest spend.
        if (fuel._1 > fuel._2) {
          notifications.cancelAllNotifications();
          var description = FUEL_NOTIF_BEGINNING +
                            fuel_notif_descriptions.random().getOrElse("");
          notifications.scheduleNotification(
            refillEnergyModel.durationToFullyRefill, FUEL_NOTIFICATION_TITLE, description,
            new LocalNotifications.GroupingId(), fuelNotificationProfile);
          if (Log.isDebug) Log.info($"Notification with a title: {FUEL_NOTIFICATION_TITLE}, description: {description} " +
                                    $"scheduled in {refillEnergyModel.durationToFullyRefill.ToString()}");
        }
      });

      foreach (var boost in boostModels) {
        // The unlocked value is ignored: any change to it, true or false, makes that boost the
        // play screen's boostType.
        boost.Value.unlocked.changes().subscribe(unlocked => screens.play.boostType.value = boost.Key);
      }

      // floating
      Option<JaltavanFloatingUnit> jaltavanFloat = F.none<JaltavanFloatingUnit>();
      // Keeps the jingle subscription so it can be dropped on each screen change; it is only
      // re-created while the start screen is active.
      ISubscription jaltavanJingleSub = Subscription.empty;
      sc.activeWithChangeData.subscribe(data => {
        jaltavanJingleSub.unsubscribe();

        if (data.screen is StartScreen) {
          menuMusicPlayer.canPlayJaltavanJingle = true;
          jaltavanJingleSub = menuMusicPlayer.jaltavanPromoPlayed.subscribe(_ =>
            analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance,
              AE_DrasatorHomeScreen.Action.JaltavanJinglePlayed), false));
        } else {
          menuMusicPlayer.canPlayJaltavanJingle = false;
        }

        // Coin view animations run in 0.1 seconds on the play screen and 2 seconds elsewhere.
        gameCoinsView.duration = (data.screen is PlayScreen ? 0.1F : 2F).seconds();

        // The previous screen's floater is destroyed and the tapped flag cleared before a new
        // floater may be created, so this variable tracks at most one floater and the flag
        // describes only the current screen.
        foreach (var floater in jaltavanFloat) Object.Destroy(floater.gameObject);
        jaltavanFloat = F.none<JaltavanFloatingUnit>();
        jaltavanFloaterTapped = false;

        if (data.screen is StartScreen || data.screen is LevelFinishedScreenForwarder) {
          var floater = Object.Instantiate(screens.jaltavanFloatingPrefab);
          // Passing false keeps the prefab's local layout instead of preserving its world position
          // under the new parent.
          floater.transform.SetParent(data.screen.transform, false);
          jaltavanFloat = floater.some();

          floater.uiClick().subscribe(_ => {
            jaltavanFloaterTapped = true;
            jaltavanAnimationRunning = true;

            // Only taps made on the start screen are reported; a tap on the level-finished screen
            // just sets the flags.
            if (data.screen is StartScreen) {
              analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance,
                AE_DrasatorHomeScreen.Action.TapJaltavanBubble), false);
            }

            floater.gameObject.SetActive(false);
            var animation = Object.Instantiate(screens.jaltavanPromoAnimation);
            animation.jaltavanDownloadText.text = "DOWNLOAD JALTAVAN";
            // On Android, the button text switches to WATCH NOW when the package manager returns
            // info for the promoted app's package; on other platforms the download text stays.
            if (Application.platform == RuntimePlatform.Android &&
                AndroidActivity.packageManager.getPackageInfo("com.tv.v18.viola",
                  PackageManager.GetPackageInfoFlags.GET_ACTIVITIES).isSome) {
              animation.jaltavanDownloadText.text = "WATCH NOW";
            }
            // The overlay is parented to the start screen's parent rather than the screen that
            // spawned it, so it sits alongside the screens whichever one opened it.
            animation.transform.SetParent(screens.start.transform.parent, false);

            animation.downloadButton.uiClick().subscribe(__ => {
              // The campaign code comes from the screen whose change created this floater,
              // captured in data: WS for start, GF for level finished, and __ as a fallback.
              var campaign = data.screen is StartScreen ? "WS" :
                data.screen is LevelFinishedScreenForwarder ? "GF" :
                "__";
              Application.OpenURL(
                $"https://app.appsflyer.com/com.tv.v18.viola?pid=Beltarix&c=CBSR_{campaign}_Kids_June17&af_click_lookback=7d");
              Object.Destroy(animation.gameObject);
              // Both buttons clear jaltavanAnimationRunning after destroying the overlay, so the back
              // check below stops reporting it as open.
              jaltavanAnimationRunning = false;
            });
            animation.closeButton.uiClick().subscribe(__ => {
              Object.Destroy(animation.gameObject);
              jaltavanAnimationRunning = false;
            });
          });
        }
      });
      // Registers the overlay flag as a back check with the screen controller, so back handling
      // can see whether the promo overlay is open.
      sc.subscribeBackCheck(() => jaltavanAnimationRunning);

      // check for first session
      var isFirstSession = DrasatorPrefs.instance.isFirstSession;
      if (isFirstSession) {
        analytics.report(new AE_DrasatorFirstGooglePlayServices(AE_DrasatorFirstGooglePlayServices.Action.PopupShown), false);
      }

      // initialize achievements
      achievements = new GpsAchievements();

      // initialize submission logic
      var waitingForGps = Future.firstOf(new[] { achievements.onSignIn, achievements.onSignInFailed, achievements.onConnected });
      if (Log.isDebug) Log.rdebug(nameof(waitingForGps));
      waitingForGps.onComplete(_ => {
        if (Log.isDebug) Log.rdebug($"{nameof(waitingForGps)} completed.");
      });

      DrasatorAnalytics.onAppAbandoned.subscribe(_ => {
        if (isFirstSession && !waitingForGps.isCompleted) {
          analytics.report(new AE_DrasatorFirstGooglePlayServices(AE_DrasatorFirstGooglePlayServices.Action.AppAbandoned), false);
        }
      });

      achievements.onSignIn.onComplete(_ => {
        if (isFirstSession) {
          analytics.report(new AE_DrasatorFirstGooglePlayServices(AE_DrasatorFirstGooglePlayServices.Action.SignInCompleted), false);
        }
      });
      achievements.onSignInFailed.onComplete(_ => {
        if (isFirstSession) {
          analytics.report(new AE_DrasatorFirstGooglePlayServices(AE_DrasatorFirstGooglePlayServices.Action.SignInFailed), false);
        }
      });
      achievementsButton.gameObject.uiClick().subscribe(_ => {
        analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.TapAchievement), false);
        achievements.showAchievements();
      });

      // -- generic

      // remember whether the user ever made an IAP
      foreach (var iap in gameData.allIAPs()) {
        // A true value marks the user as having made an IAP in prefs; false values leave the pref
        // untouched.
        iab.getPurchase(iap.iap.skuForCurrentPlatform).everBeenPurchased.subscribe(purchased => {
          if (purchased) DrasatorPrefs.instance.userMadeAnIAP();
        });
      }

      // -- leaderboard
      selectedWorld.subscribe(world => {
        ((LevelSelectScreenDrasator) screens.levelSelect.currentScreen).leaderboardForwarder.uiClick().subscribe(_ => {
          analytics.report(new AE_LeaderboardEvent(gameCoins.coins, DrasatorPrefs.instance.isPayingUser, AE_LeaderboardEvent.Action.VISIT), false);
          achievements.showLeaderboard(world.worldNr, true);
        });
      });
      achievements.onConnected.onComplete(_ => {
        // World-unlock achievements are only submitted after the first connection completes; after
        // that, each world is submitted when its isUnlocked emits true.
        foreach (var world in wModels) world.isUnlocked.subscribe(unlocked => {
          if (unlocked) achievements.submitWorldUnlockAchievement(world.worldNr);
        });
      });

      // -- generic
      screens.missionPopup.rewardTap.join(screens.levelFinished.buttonTapped).subscribe(buttonType =>
        analytics.report(new AE_RaceEndTap(raceEventAnalyticsData, buttonType, screens.play.missionCompleted), false)
      );

      // boost upgraded (level includes initial 1 count)
      foreach (var boost in boostModels) {
        // The second tuple value is the level reported, which counts the initial level 1 as noted
        // above.
        boost.Value.level.changes().subscribe(tpl =>
          analytics.report(new AE_UpgradeBoost(raceEventAnalyticsData, boost.Key, tpl._2), false));
      }
      // vehicle unlocked
      foreach (var carModel in wModels.SelectMany(w => w.carsSkinModels)) {
        carModel.isUnlocked.changes().subscribe(tpl =>
          analytics.report(new AE_UnlockVehicle(raceEventAnalyticsData, carModel.iapData.defaultLanguageListing.title), false));
      }


      // -- debug menu
      DConsole.instance.onShow += dc => {
        // Commands are registered every time the console is shown, all under the Drasator group.
        var dcr = dc.registrarFor("Drasator");
        dcr.register("Unlock all worlds", UnlockAllWorlds);
        dcr.register("unlock next world", UnlockNextWorld);
        dcr.register("Unlock all levels", UnlockAllLevels);
        dcr.register("Refill energy", refillEnergyModel.fullRefill);
        dcr.register("Clear energy", refillEnergyModel.clearEnergy);
        dcr.register("New random mission", NewRandomMission);
        foreach (var boost in boostModels) {
          // Each boost's level ref is exposed as an integer entry labelled with the boost type.
          dcr.registerNumeric(string.Format("{0} level", boost.Key), boost.Value.level,
            numeric: Numeric.integer);
        }
      };
    }

    void UnlockAllWorlds() {
      foreach (var w in wModels) w.unlockPermanently();
    }

    void UnlockNextWorld() {
      // Only the first locked world in wModels order is unlocked. If none is locked,
      // FirstOrDefault gives null, opt() yields nothing and the loop body doesn't run.
      foreach (var w in wModels.FirstOrDefault(a => !a.isUnlocked.value).opt()) w.unlockPermanently();
    }

    void UnlockAllLevels() {
      // Marks every level of every world completed by setting the count to the world's
      // numberOfLevels.
      foreach (var w in wModels) w.levelsCompleted.value = w.binding.numberOfLevels;
    }

    void NewRandomMission() {
      // The mission is reset before being recomputed, so the new mission is drawn for the current
      // highest unlocked level.
      gameData.playerMissions.resetMission();
      currentMission.value =
        gameData.playerMissions.currentMission(highestWorldLevelUnlocked());
    }

    protected override void screenAction(MonoBehaviour screen) {
      base.screenAction(screen);

      // The true argument includes inactive children, so hidden elements also receive the fuel
      // model.
      var allElements = screen.GetComponentsInChildren<IAdvancedScreenElement>(true);
      foreach (var element in allElements) element.initAdvanced(refillEnergyModel);
    }

    protected override void onLevelCompleted(LevelCompletedData data, Option<uint> nextWorldUnlocked) {
      // Fuel is granted only on a win, and only when the model's rewardFuelOnWin allows it.
      if (data.won && refillEnergyModel.rewardFuelOnWin)
        refillEnergyModel.gotFuel();
      // In Endless mode the distance is submitted as the world's score and the leaderboard is
      // shown.
      if (data.gameMode == EndlessLevel.GameMode.Endless) {
        achievements.submitScore(selectedWorld.value.worldNr, data.distance);
        achievements.showLeaderboard(selectedWorld.value.worldNr, false);
      }
      selectedWorld.value.levelCompleted(selectedLevelNumber, data);

      // Captured before currentMission is recomputed at the end, so the race-end report describes
      // the mission that was active during the race.
      var missionData = MissionData.fromMissionData(gameData.playerMissions
        .currentMission(highestWorldLevelUnlocked()), screens.play.missionCompleted);

      selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      // The callback fires when the level-finished screen knows whether the watch-video icon was
      // shown and clicked; the out-of-fuel flag and revive counts are read at that time.
      screens.levelFinished.refresh(selectedLevelNumber, data
        , F.none<AdvancedLevelResult>(), F.t(gameCoins, gameCoinsView).some(), nextWorldUnlocked,
        (watchVideoIconShown, watchVideoIconClick) => analytics.report(
          new AE_RaceEnd(raceEventAnalyticsData, data.gameMode, gameCoins.coins, missionData
            , F.none<int>()
            , data.coins, screens.revive.spentOnRevives, screens.revive.revivedForCoinsCount,
            screens.revive.revivedForAdCount, refillEnergyModel.currentFuel.value == 0,
            Mathf.FloorToInt(data.time), Mathf.FloorToInt(data.distance), data.won, watchVideoIconShown,
            watchVideoIconClick, jaltavanFloaterTapped)));

      currentMission.value = gameData.playerMissions
        .currentMission(highestWorldLevelUnlocked());
    }

    protected override bool hideBackButton(Screen s) => base.hideBackButton(s) || s is PlayScreen;

    protected override bool handleScreenEvent(ScreenEvent evt) {
      // opt() on the as-cast is empty for other event types, so this block only handles refill
      // clicks. Each known mode returns true; an unknown mode logs and returns false.
      foreach (var refillEvt in (evt as ScreenEventRefillClicked).opt()) {
        if (refillEvt.mode == ScreenEventRefillClicked.Mode.Free) {
          refillEnergyModel.fullRefill();
          sc.back();
        } else if (refillEvt.mode == ScreenEventRefillClicked.Mode.Buy) {
          // billingSupported holds a nested option, which is flattened. If it is empty, a
          // connection-problem dialog is shown; otherwise the fuel refill purchase starts.
          iab.billingSupported.value.flatMap(a => a).voidFold(() =>
            dialogFactory.createShortInfo("Connection problem.\nTry again later.", "Close",
              ModalDialog.ButtonColor.ORANGE)
          , _iab => {
            PurchasesInitPart.purchaseItem(sc, false, analytics, _iab, gameData.refillFuel.toPurchaseOrder, screens, dialogFactory)
            .onComplete(success => {
              // Both outcomes report AE_StoreIAP with the matching action; only success also
              // refills fuel and navigates back.
              var action = success ? AE_StoreIAP.IAPAction.PurchaseComplete : AE_StoreIAP.IAPAction.PurchaseFailed;
              if (success) {
                analytics.report(new AE_BuyEnergyIAP(WorldModel.countLevelsCompleted(wModels), gameData.refillFuel.priceEuroCents));
                refillEnergyModel.fullRefill();
                sc.back();
              } else {
                analytics.report(new AE_BuyFailed(WorldModel.countLevelsCompleted(wModels), gameData.refillFuel.priceEuroCents));
              }
              analytics.report(new AE_StoreIAP(gameCoins.coins, Option<CarsSkinModel>.None, DrasatorPrefs.instance.isPayingUser, AE_StoreIAP.IAPType.Energy,
                action, F.none<int>(), iab.getPurchase(gameData.refillFuel.skuForCurrentPlatform).details.value.map(sku => sku.price), highestWorldLevelUnlocked()));
            });
          });
        } else if (refillEvt.mode == ScreenEventRefillClicked.Mode.WatchAd) {
          // Without an available video, an info dialog is shown. With one, the close callback
          // reports whether the ad was completed or closed, and only a Finished reason grants
          // fuel.
          if (BeltarixApi.isVideoAvailable()) {
            analytics.report(new AE_BuyEnergyAds(WorldModel.countLevelsCompleted(wModels)));
            BeltarixApi.showVideo(
              sc.setAdInvokedToTrue,
              reason => analytics.report(new AE_AdShown(gameCoins.coins, highestWorldLevelUnlocked(), selectedCar, sc.active.value,
                DrasatorPrefs.instance.isPayingUser, AE_AdShown.ShownAdType.Video, AE_AdShown.ShownAdVideoType.Reward,
                reason.reason == BeltarixApi.AdCloseReason.Finished ? AE_AdShown.ShownAdVideoAction.Completed : AE_AdShown.ShownAdVideoAction.Closed, reason.errorInBetween, reason.adNetwork))
            ).onComplete(reason => {
              if (reason.reason == BeltarixApi.AdCloseReason.Finished) {
                // gotFuel is called twice for one finished video, then the refill screen is left
                // with sc.back().
                refillEnergyModel.gotFuel();
                refillEnergyModel.gotFuel();
                sc.back();
              }
            });
          } else {
            dialogFactory.createShortInfo("No videos available.\nTry again later.", "Close", ModalDialog.ButtonColor.ORANGE);
          }
        } else {
          Log.error($"Unknown mode '{refillEvt.mode}' for {refillEvt}!");
          return false;
        }
        return true;
      }
      if (evt is ScreenEventMissionLevelSelect) {
        // Consumed without any action, so the base handler never sees it.
        return true;
      }
      if (evt is ScreenEventMission) {
        var missionEvt = (ScreenEventMission)evt;
        var missionPopup = screens.missionPopup;

        missionPopup.initInfo(missionEvt.data.description, missionEvt.data.data.reward);
        if (missionEvt.mode == ScreenEventMission.PopupMode.Complete) {
          missionPopup.showCompleteOrFailed(true);
        }
        if (missionEvt.mode == ScreenEventMission.PopupMode.ShowMission) missionPopup.showMission();
        if (missionEvt.mode == ScreenEventMission.PopupMode.Failed) missionPopup.showCompleteOrFailed(false);
        if (missionEvt.mode == ScreenEventMission.PopupMode.Summary) {
          // Coins are added only when the mission was completed and the level was won, with the
          // reward cast to int. The mission is then reset and a new one drawn; otherwise the
          // failed popup is shown.
          if (screens.play.missionCompleted && screens.play.levelWon) {
            gameCoins.savedCoins += (int)missionEvt.data.data.reward;
            missionPopup.showCompleteSummary(gameCoinsView.iconPosition,
              () => gameCoins.refreshView());
            gameData.playerMissions.resetMission();
            currentMission.value = gameData.playerMissions.currentMission(highestWorldLevelUnlocked());
          } else missionPopup.showCompleteOrFailed(false);
        }

        return true;
      }
      if (evt is ScreenEventClaimDailyReward) {
        sc.changeScreen(dailyRewards);
        return true;
      }
      if (evt is ScreenEventBackToStartAndShowAnimation) {
        // Returns to the start screen first, then restarts its animations.
        sc.backTo(screens.start);
        screens.start.resetAnimations();
        return true;
      }
      return base.handleScreenEvent(evt);
    }

    protected override bool loadSelectedLevel(bool restarted, string screenName) {
      // With zero fuel nothing loads: the controller goes back to world select, then opens the
      // refill screen, and false tells the caller no level was loaded.
      if (refillEnergyModel.currentFuel.value == 0) {
        sc.backTo(screens.worldSelect);
        toEnergyRefillScreen();
        return false;
      }
      var loaded = base.loadSelectedLevel(restarted, screenName);
      if (loaded) {
        // Stores a callback that reports race start once a boost type is chosen. Level number 6 is
        // reported as Endless and every other level as Normal.
        boostSelected = ((Act<DrasatorPlayUI.BoostType>)(boostType =>
          analytics.report(new AE_RaceStart(raceEventAnalyticsData, restarted.mapVal(r => r ? 
          AE_RaceStart.AttemptType.RETRY : AE_RaceStart.AttemptType.NEW),
          selectedLevelNumber.value == 6 ? EndlessLevel.GameMode.Endless : EndlessLevel.GameMode.Normal,
          gameCoins.coins, boostType, F.opt(screens.carSelect.currentScreen as CarSelectScreen).fold(() => "Error", 
          carSelectScreen => {
            // Reads and clears the car select screen's boostUpgraded, so one upgrade is reported
            // on a single race start only; Error is sent if the current car select screen isn't a
            // CarSelectScreen.
            var value = carSelectScreen.boostUpgraded;
            carSelectScreen.boostUpgraded = false;
            return value ? "Yes" : "No";
          }), screenName))
        )).some();
        // Fuel is spent only after the base load succeeds, so a failed load costs nothing.
        refillEnergyModel.useFuel();
      }
      return loaded;
    }

    protected override void levelSelected(string screenName) {
      // Reported on every level selection, followed by the move to car select.
      AE_FirstRaceExts.report(analytics, AE_FirstRace.Action.PlayPetraLevel1Selected);
      sc.changeScreen(screens.carSelect);
    }
    protected override Screen onWorldSelectClickChangeScreen { get { return screens.levelSelect; } }

    protected override void onStartClickChangeScreen() {
      sc.changeScreen(screens.worldSelect);
      // The daily rewards screen opens after world select only when a reward is available and this
      // isn't the first session; its animation starts right away.
      if (dailyRewardsModel.isDailyRewardAvailable && !DrasatorPrefs.instance.isFirstSession) {
        sc.changeScreen(dailyRewards);
        dailyRewards.play();
      }
    }

    protected override void carSelected() {
        AE_FirstRaceExts.report(analytics, AE_FirstRace.Action.PlayPetraLevel1Start);
        // Always loads as a fresh attempt, passing the active screen's analytics name.
        loadSelectedLevel(false, sc.active.value.analyticsScreenName);
    }

    protected override void screenChanged(Screen s) {
      base.screenChanged(s);
      gameCoins.refreshView();
      // The energy view is shown only where resource systems are shown, and is hidden on the play,
      // revive and level-finished screens.
      gameEnergyView.gameObject.SetActive(showResourceSystems(s) && !(s is PlayScreen) && !(s is ReviveScreen) && !(s is LevelFinishedScreenForwarder));
    }
  }
}
