/*
 * Wires the game's menu screens, level loading and in-game events together. The constructor builds
 * a ScreenController over the screen bindings, restores the saved boost type and computes the
 * current mission. init() must then be called to subscribe to clicks, screen events, level
 * results, ad triggers and music switching. Click handlers set the shared selection
 * (selectedWorld, selectedCar, selectedLevelNumber), and loadSelectedLevel reads it to load the
 * level's scene, switching to the play screen once Level.onLevelStart fires. A private loadState
 * blocks a second load until a non-play screen is shown, and subclasses adjust the flow through
 * virtual hooks such as carSelected, levelSelected, screenChanged and handleScreenEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using Assets.Code.Sounds;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using GreedyGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.beltelor.TLPLib.Android;
using BeltarixApi = Assets.Code.BeltarixApi;
using Settings = com.beltelor.ObroVia.Settings;
using Screen = Assets.Code.Screens.Screen;
using TweenSettingsExtensions = DG.Tweening.TweenSettingsExtensions;
using com.beltelor.TLPLib.Extensions;

// ReSharper disable once CheckNamespace
namespace Assets.Code.Init
{
  public class ScreensInitPart
  {
    protected readonly LORVARELAnalytics analytics;
    protected readonly ITLPIAB iab;

    /// <summary>
    /// Optional Batch integration; the redeem-code button logs an error instead of redeeming when
    /// this is none.
    /// </summary>
    private readonly Option<BatchOps> batchOpt;

    private readonly uint loadLORVARELConfigAt;
    private readonly uint loadLORVARELAdsAt;

    protected readonly DialogFactory dialogFactory;
    public readonly ScreenController sc;

    public readonly bool useParentalGate;
    private string testLevelName;

    protected readonly ScreensBinding screens;
    private readonly Option<RateUs> rateUs;
    protected readonly RectTransform additionalButtonsPanel;

    private readonly bool isLevelTestMode;
    private readonly DataForGameTypeDrasator gameData;
    private readonly ImmutableArray<WorldModel> wModels;
    /// <summary>
    /// True when exactly one world model exists; the Start button then skips world select and opens
    /// car select directly.
    /// </summary>
    private readonly bool singleLevelPack;
    protected readonly AdsInitPart adsPart;
    private readonly Ferr2DT_PathTerrain menuTerrain;
    private readonly ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens;

    /// <summary>
    /// Unwrapped from the constructor's option; its model (_1) supplies the coin count for ad
    /// reports and is passed to the play screen on every load.
    /// </summary>
    private readonly Tpl<GameCoinsModel, GameCoinsView> gameCoinsTpl;
    /// <summary>
    /// MENU allows a load, LOADING is set when loadLevel starts a scene load, PLAYING is set when
    /// Level.onLevelStart fires, and screenChanged returns to MENU whenever a non-play screen
    /// becomes active.
    /// </summary>
    private enum LoadState { MENU, LOADING, PLAYING }
    /// <summary>
    /// Set on every car click, locked cars included, and stays none until the first click, in which
    /// case analytics reports "No car selected".
    /// </summary>
    public Option<CarsSkinModel> selectedCar { get ; private set ; }
    protected LevelNumber selectedLevelNumber;
    public IRxRef<WorldModel> selectedWorld { get; }
    /// <summary>
    /// Starts as none here and is handed unchanged to the play screen's init on every level load.
    /// </summary>
    protected Option<Act<DrasatorPlayUI.BoostType>> boostSelected = F.none<Act<DrasatorPlayUI.BoostType>>();

    /// <summary>
    /// Builds an analytics snapshot of the current selection; hasMission is true only when a
    /// current mission exists and matches the selected world and level, judged against the highest
    /// unlocked world.
    /// </summary>
    protected RaceEventData raceEventAnalyticsData {
      get {
        var worldTitle = selectedWorld.value.binding.iapData.defaultLanguageListing.title;
        var levelNumber = selectedLevelNumber.value;
        var hasMission = currentMission.value
          .fold(() => false, mission => mission.isMissionForWorldLevel(new WorldLevelId(selectedWorld.value.worldNr, (uint)selectedLevelNumber.value), highestWorldLevelUnlocked()));
        var carTitle = selectedCar
          .fold(() => "No car selected", c => c.iapData.defaultLanguageListing.title);
        return new RaceEventData(worldTitle, levelNumber, hasMission, carTitle);
      }
    }

    private uint levelsLoaded;
    private bool bannerIsShowing;
    private LoadState loadState = LoadState.MENU;
    /// <summary>
    /// Captured from the play camera in the constructor, before any screen change, so screenChanged
    /// can restore it for screens that do not use the menu background.
    /// </summary>
    private readonly int defaultCullingMask;
    private readonly int menuCullingMask = SRLayers.Menu.mask;
    protected RectTransform settingsButton;
    protected RectTransform backButton;
    /// <summary>
    /// Assigned in init(); the ad callbacks in init and in handleScreenEvent call it, so those
    /// paths depend on init() having run.
    /// </summary>
    protected Action<AE_AdShown.ShownAdType, BeltarixApi.AdCloseResult> reportView;
    protected readonly MenuMusicPlayer menuMusicPlayer;
    /// <summary>
    /// Computed once in the constructor from the highest unlocked world; init logs every change,
    /// screenChanged shows it on level and world select, and each level load passes it to the play
    /// screen.
    /// </summary>
    protected RxRef<Option<MissionDataWithDesc>> currentMission = new RxRef<Option<MissionDataWithDesc>>(F.none<MissionDataWithDesc>());

    public ScreensInitPart(
      DataForGameType gameData, ImmutableArray<WorldModel> wModels,
      ScreensBinding screens, Option<RateUs> rateUs, RectTransform additionalButtonsPanel,
      IRxRef<WorldModel> selectedWorld, bool isLevelTestMode, 
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt, GameConfigBase gameConfig, DialogFactory dialogFactory,
      Future<Texture2D> mainLogoTextureReplacement, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl = new Option<Tpl<GameCoinsModel, GameCoinsView>>(), 
      IEnumerable<Screen> additionalScreens = null, bool useParentalGate = false
    ) {
      this.screens = screens;
      this.rateUs = rateUs;
      this.additionalButtonsPanel = additionalButtonsPanel;
      this.isLevelTestMode = isLevelTestMode;
      // This cast throws if the game data is not the Drasator variant.
      this.gameData = (DataForGameTypeDrasator) gameData;
      this.wModels = wModels;
      this.adsPart = adsPart;
      this.menuTerrain = menuTerrain;
      this.buyWholeGameScreens = buyWholeGameScreens;
      this.dialogFactory = dialogFactory;
      this.gameCoinsTpl = gameCoinsTpl.get;
      this.analytics = analytics;
      this.iab = iab;
      this.batchOpt = batchOpt;
      this.selectedWorld = selectedWorld;
      this.useParentalGate = useParentalGate;

      loadLORVARELConfigAt = gameConfig.init.initTLPConfigAtNthLevelLoad;
      loadLORVARELAdsAt = gameConfig.init.initTLPAdsAtNthLevelLoad;

      singleLevelPack = wModels.Length == 1;

      // A null list of extra screens is treated as empty before screens.init receives it.
      additionalScreens = additionalScreens ?? ImmutableArray<Screen>.Empty;
      // The boost type chosen in the play UI is written back to player prefs on every change. It
      // defaults to BOOST on first run.
      var boostTypePref = PrefVal.player.integer("drasator-boost-type", (int) DrasatorPlayUI.BoostType.BOOST, true);
      // The saved integer is cast back to the enum to seed the reactive value the play UI writes
      // to.
      var boostUiTriggered = RxRef.a((DrasatorPlayUI.BoostType) boostTypePref.value);
      boostUiTriggered.subscribe(t => boostTypePref.value = (int) t);
      // The bindings are initialised before the ScreenController is built from them.
      screens.init(additionalScreens);
      sc = new ScreenController(screens, selectedWorld, analytics, gameConfig, boostUiTriggered, screenAction, dialogFactory);
      // Every active-screen change is mirrored into LORVARELSettings.currentScreen.
      sc.activeWithChangeData.subscribe(data => { LORVARELSettings.currentScreen = data.some(); });
      // The start screen is given the first world's play icon and an unfulfilled config future.
      screens.start.init(rateUs, Future<LORVARELConfig>.unfulfilled, gameData.logoUiPrefab,
        wModels[0].binding.playIcon, mainLogoTextureReplacement);
      screens.settings.init(batchOpt, iab);
      foreach (var r in rateUs) r.init(Future<LORVARELConfig>.unfulfilled, gameConfig, dialogFactory.pool);

      defaultCullingMask = screens.play.camera.cullingMask;

      // Missions are initialised with the default-language titles of gameData.worlds, in their
      // order.
      this.gameData.playerMissions.init(gameData.worlds.Select(w => w.iapData.defaultLanguageListing.title).ToArray());

      // Depends on highestWorldLevelUnlocked, so at least one world in wModels must already be
      // unlocked at construction.
      currentMission.value = this.gameData.playerMissions.currentMission(highestWorldLevelUnlocked());
      menuMusicPlayer = new MenuMusicPlayer(gameData.menuPreloop, gameData.menuLoop, gameData.jaltavanPromo, 3);

    }

    /// <summary>
    /// No-op hook passed to the ScreenController; subclasses override it to react to screens it
    /// reports.
    /// </summary>
    protected virtual void screenAction(MonoBehaviour screen) { }

    /// <summary>
    /// Call once after construction; it creates the back and settings buttons that screenChanged
    /// toggles, so the active-screen subscription is made last.
    /// </summary>
    public virtual void init() {
      screens.worldSelect.init(wModels, dialogFactory);

      currentMission.subscribe(missionOpt => missionOpt.voidFold(
        () => {if (Log.isDebug) Log.info("Mission - none");},
        mission => {if (Log.isDebug) Log.info($"Mission {mission.data.type} , description - {mission.description}");})
      );

      // The back button is cloned into the shared buttons panel; a click reports analytics and
      // pops one screen.
      backButton = gameData.gamePrefabs.backButton.clone(null, null, additionalButtonsPanel);
      backButton.gameObject.uiClick().subscribe(_ => {
        analytics.report(new AE_UIButtonClick("Back"));
        sc.back();
      });
      screens.start.start.onClick.subscribe(_ => {
        analytics.report(new AE_UIButtonClick("Start"));
        analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.TapPlay));
        onStartClickChangeScreen();
      });

      // A locked car is still stored as selectedCar, but only an unlocked car moves on to level
      // select; the analytics flag is true for a locked car.
      screens.carSelect.carClick.subscribe(car => {
        selectedCar = car.some();
        var unlocked = car.isUnlocked.value;
        if (unlocked) { 
          carSelected();
        }
        analytics.report(new AE_CarSelected(car.iapData.analyticsId, !unlocked));
      });

      screens.worldSelect.worldClick.subscribe(w => {
        // World clicks are ignored unless world select is the active screen, so clicks arriving
        // during a transition do nothing.
        if(sc.active.value != screens.worldSelect) return;
        selectedWorld.value = w;
        // A world counts as playable when it is unlocked permanently or its timed unlock is
        // active; selectedWorld changes either way.
        var unlocked = w.isUnlocked.value || w.isUnlockedTimed;
        analytics.report(new AE_WorldSelected(selectedWorld.value.name, !unlocked));
        if (unlocked) {
          sc.changeScreen(onWorldSelectClickChangeScreen);  
        }
        analytics.report(AE_FirstRace.Action.PlayPetraWorldSelected);
      });

      buyAllSetActive(false, false, buyWholeGameScreens, screens);

      screens.levelSelect.levelClick.subscribe(level => {
        // Clicks on levels the world reports as unplayable do nothing.
        if (selectedWorld.value.canPlayLevel(level)) {
          // AE should be reported in load
          selectedLevelNumber = (LevelNumber) level;
          levelSelected(screens.levelSelect.analyticsScreenName);
        }
      });

      // Remembers the frame of the last button event so that a second button event in the same
      // frame is dropped; for example two clicks both delivered in frame 120 run only the first,
      // and the editor logs the second. Non-button events are never filtered.
      var lastScreenEventFrame = int.MinValue;
      sc.eventStream.subscribe(e => {
        // Avoid double clicking buttons
        if (e is ScreenButtonClickEvent) {
          if (lastScreenEventFrame == Time.frameCount) {
            if (Application.isEditor) Log.error($"Ignoring multiple button events per frame: [{e}]");
            return;
          }
          lastScreenEventFrame = Time.frameCount;
        }

        if (Log.isDebug) Log.rdebug($"Screen Controller event: {e}");
        // handleScreenEvent returns false when no branch matched, which is logged as an error.
        var handled = handleScreenEvent(e);
        if (!handled) {
          Log.error("Unhandled screen event: " + e);
        }
      });

      screens.play.finished.subscribe(data => {
        // unlock next world
        var nextWorldNr = selectedWorld.value.worldNr + 1;
        var nextWorldOpt = wModels.FirstOrDefault(m => m.worldNr == nextWorldNr).opt();
        var nextWorldUnlockedNr = F.none<uint>();
        // winning level 5 unlocks the next world
        if (selectedLevelNumber.value == 5 && data.won) {
          foreach (var nextWorld in nextWorldOpt) {
            if (!nextWorld.isUnlocked.value) {
              nextWorldUnlockedNr = nextWorld.worldNr.some();
              nextWorld.unlockPermanently();
            }
          }
        }

        // Runs after the unlock so the level-finished screen is refreshed with the new unlock
        // number.
        onLevelCompleted(data, nextWorldUnlockedNr);

        // Timed lockdown is on and star levels are locked
        if (!selectedWorld.value.isUnlocked.value && !selectedWorld.value.isUnlockedTimed) {
          // When the world's access ran out during the race, the player is sent back to world
          // select with a short info dialog instead of seeing the results screen.
          sc.backTo(screens.worldSelect);
          dialogFactory.createShortInfo("Time over", "Close",
            Screens.Dialog.ModalDialog.ButtonColor.ORANGE, 200f);
        }
        else {
          sc.changeScreen(screens.levelFinished);
        }
      });

      // Banners
      bannerIsShowing = false;
      

      // Leave this at the very bottom so it could be rendered on top of all UI
      settingsButton = gameData.gamePrefabs.settingsButton.clone(null, null, additionalButtonsPanel);
      settingsButton.gameObject.uiClick().subscribe(_ => {
        analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.TapSettings));
        sc.changeScreen(screens.settings);
      });

      // The video type is always reported as Forced; the action is Completed only when the close
      // reason is Finished, and every other reason counts as Closed.
      reportView = (type, result) => {
        analytics.report(new AE_AdShown(gameCoinsTpl._1.coins, highestWorldLevelUnlocked(),
          selectedCar, sc.active.value, DrasatorPrefs.instance.isPayingUser, type,
          AE_AdShown.ShownAdVideoType.Forced,
          result.reason == BeltarixApi.AdCloseReason.Finished
            ? AE_AdShown.ShownAdVideoAction.Completed
            : AE_AdShown.ShownAdVideoAction.Closed, result.errorInBetween,
          result.adNetwork));
      };
      // Counts the Beltarix ads requested from the level-finished screen within this subscription.
      var adNumber = 0;
      screens.levelFinished.showInterstitial.subscribe(_ => {
        Log.rdebug("AD show");
        // Beltarix ads are skipped until the third session or until three levels of the first
        // world are completed. adsPart interstitials and the rate prompt below run regardless.
        if (DrasatorPrefs.instance.sessionNumber >= 3 || wModels[0].levelsCompleted.value >= 3) {
          adNumber++;
          // A rewarded video is preferred; the plain interstitial is used only when no video is
          // available.
          if (BeltarixApi.isVideoAvailable()) {
            BeltarixApi.showVideo(sc.setAdInvokedToTrue, result => reportView(AE_AdShown.ShownAdType.Video, result));
          }
          else {
            BeltarixApi.showAd(sc.setAdInvokedToTrue, result => reportView(AE_AdShown.ShownAdType.Interstitial, result));
          }
        }
        foreach (var ads in adsPart.ads.value) ads.showInterstitial();
        foreach (var r in rateUs) r.show(false);
      });
      screens.settings.redeemCode.onClick.subscribe(_ => {
        analytics.report(new AE_UIButtonClick("Batch redeem"));
        // The code typed into the settings screen's redeem field is passed to Batch as is.
        batchOpt.voidFold(
          () => Log.error("Batch not initialized"),
          batch => batch.redeemCode(screens.settings.redeemField.text)
        );
      });
      // The game music object survives scene loads, which matters because each level load replaces
      // the scene.
      var backgroundMusic = createPlayer(gameData.gameBackgroundMusic);
      // True while the play or revive screen is active, i.e. while a race is in progress.
      var playScreenOrReviveScreen = sc.active.map(active => active is PlayScreen || (active is ReviveScreen));
      // With music enabled, game music plays during a race and menu music plays otherwise; with
      // music disabled both players are stopped.
      Settings.musicEnabled.zip(playScreenOrReviveScreen).subscribe(t =>
        t.ua((enabled, gameRunning) => {
          if (enabled && gameRunning) backgroundMusic.play();
          else backgroundMusic.stop();
          if (enabled && !gameRunning) menuMusicPlayer.play();
          else menuMusicPlayer.stop();
        }));

      // Subscribed last because screenChanged uses the back and settings buttons created above.
      sc.active.subscribe(screenChanged);
    }

    /// <summary>
    /// Creates a persistent GameObject holding a ContinuousSoundPlayer set up for the music audio
    /// type.
    /// </summary>
    private static ContinuousSoundPlayer createPlayer(ContinuousSoundInfo si) {
      var go = new GameObject("Background music");
      UnityEngine.Object.DontDestroyOnLoad(go);
      
      var player = go.AddComponent<ContinuousSoundPlayer>();
      player.init(si, false, Assets.Code.Sounds.AudioType.Music);
      return player;
    }

    /// <summary>
    /// Default level-select behaviour: load the chosen level as a fresh start, not a restart.
    /// </summary>
    protected virtual void levelSelected(string screenName) {
      loadSelectedLevel(false, screenName); 
    }

    protected virtual void carSelected() {
      sc.changeScreen(screens.levelSelect);
    }

    /// <summary>
    /// Adjusts shared UI and camera state for the newly active screen; subclasses overriding it
    /// should keep the loadState reset, since loadLevel refuses to run outside MENU.
    /// </summary>
    protected virtual void screenChanged(Screen screen) {
      if (screen is StartScreen) {
        // Returning to the start screen resets the selection to the first world.
        selectedWorld.value = wModels[0];
      }
      if (screen is LevelSelectScreenForwarder) {
        screens.levelSelect.currentScreen.missionPopupLevelSelect.initInfo(currentMission.value.map(data => data.description).getOrElse("No active mission"));
        screens.levelSelect.currentScreen.levelSelectPanel.initMission(currentMission.value, highestWorldLevelUnlocked());
      }
      if (screen is WorldSelectScreen) {
        screens.worldSelect.initMission(currentMission.value, highestWorldLevelUnlocked());
      }
      var screenShowsBanners = screen.isScreenNameInList(adsPart.showBannerScreens);
      // The rate prompt is hidden on every screen except level finished, where the interstitial
      // handler may show it.
      if(!(screen is LevelFinishedScreenForwarder)) foreach (var r in rateUs) r.hide();
      // No-ads offers are allowed unless the ads object reports suicided; with no ads object they
      // are allowed.
      var adIsEvil = adsPart.ads.value.map(ads => ads.suicided).getOrElse(false);
      adsPart.canShowNoAds.value = !adIsEvil;

      settingsButton.gameObject.SetActive(screen is StartScreen);
      menuTerrain.gameObject.SetActive(screen.useBackground);
      // Menu-background screens move the play camera to the menu position and switch it to the
      // menu culling layer.
      if (screen.useBackground) {
        screens.play.camera.gameObject.transform.position = gameData.gamePrefabs.menuCameraPosition;
      }
      screens.play.camera.cullingMask = screen.useBackground ? menuCullingMask : defaultCullingMask;
      // Any non-play screen ends the PLAYING or LOADING state so the next level can be loaded.
      if (!(screen is PlayScreen)) loadState = LoadState.MENU;
      backButton.gameObject.SetActive(!hideBackButton(screen));
    }

    /// <summary>
    /// Records the result in the world model and refreshes the results screen without coin data and
    /// with an empty incentivized-ad callback.
    /// </summary>
    protected virtual void onLevelCompleted(LevelCompletedData data, Option<uint> nextWorldUnlocked) {
      var advLevelRes = selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      screens.levelFinished.refresh(
        selectedLevelNumber, data, advLevelRes, Option<Tpl<GameCoinsModel, GameCoinsView>>.None, nextWorldUnlocked,
        (incentivizedShown, incentivizedClicked) => { }
      );
    }

    protected virtual bool hideBackButton(Screen s) => s is StartScreen;

    /// <summary>
    /// Tries each known event type in turn and handles the first match, returning true; unknown
    /// events return false.
    /// </summary>
    protected virtual bool handleScreenEvent(ScreenEvent evt)
    {
      var restartEvt = evt as ScreenEventRestartClicked;
      if (restartEvt != null) {
        // Going back to level select first makes a non-play screen active, and screenChanged then
        // resets loadState to MENU, which the reload below needs.
        sc.backTo(screens.levelSelect);

        loadSelectedLevel(true, screens.play.analyticsScreenName);
        return true;
      }

      var homeEvent = evt as ScreenEventHomeClicked;
      if (homeEvent != null) {
        sc.backTo(screens.start);
        return true;
      }

      var carSelect = evt as ScreenEventCarSelectClicked;
      if (carSelect != null) {
        sc.backTo(screens.carSelect);
        return true;
      }

      if (evt is ScreenEventNextLevelClicked) {
        // last level, go back to previous screen
        if (selectedLevelNumber.value >= selectedWorld.value.binding.numberOfLevels) sc.back();
        else nextLevel(sc.active.value.analyticsScreenName);
        return true;
      }

      foreach (var worldUnlockedEvt in F.opt(evt as ScreenEventWorldUnlocked)) {
        sc.backTo(screens.worldSelect);
        screens.worldSelect.centerAtWorld(worldUnlockedEvt.worldNr);
        return true;
      }

      foreach (var backEvt in F.opt(evt as ScreenEventBackClicked)) {
        // Pops the requested number of screens; a count of zero pops nothing but still counts as
        // handled.
        for (var i = 0; i < backEvt.times; i++) sc.back();
        return true;
      }

      foreach (var pauseEvent in F.opt(evt as ScreenEventPauseClicked)) {
        // A pause only shows an interstitial when the event asks for a forced ad.
        if (pauseEvent.forceAd) {
          BeltarixApi.showAd(sc.setAdInvokedToTrue, result => reportView(AE_AdShown.ShownAdType.Interstitial, result));
        }
        return true;
      }

      foreach (var startBack in F.opt(evt as StartScreenBack)) {
        // Back on the start screen shows a video when one is available and then asks whether to
        // quit; only Yes quits the application.
        if (BeltarixApi.isVideoAvailable())
        { BeltarixApi.showVideo(sc.setAdInvokedToTrue, result => reportView(AE_AdShown.ShownAdType.Video, result)); }
        var toQuit = dialogFactory.createQuestion("Do you want to quit the game?", "Yes", "No");
        toQuit.onComplete(yes => { if (yes) Application.Quit(); });
        return true;
      }
      
      return false;
    }

    protected virtual void onStartClickChangeScreen() {
      sc.changeScreen(singleLevelPack ? screens.carSelect : screens.worldSelect);
    }

    protected virtual Screen onWorldSelectClickChangeScreen => screens.carSelect;
    protected virtual Option<CarSprites> selectedCarSprites => selectedCar.map(car => car.prefab);

    /// <summary>
    /// Advances the stored level number before loading, so the selection stays on the new level
    /// even if the load is refused.
    /// </summary>
    protected virtual void nextLevel(string screenName) {
      selectedLevelNumber = selectedLevelNumber.next;
      loadSelectedLevel(false, screenName);
    }
    /// <summary>
    /// AE_LevelStarted is reported only when loadLevel accepted the request.
    /// </summary>
    protected virtual bool loadSelectedLevel(bool restarted, string screenName) {
      var success = loadLevel(selectedLevelNumber, selectedWorld.value, carPhysics, selectedCarSprites, screens);

      if (success) analytics.report(new AE_LevelStarted(selectedLevelLabel));
      return success;
    }

    /// <summary>
    /// Car physics come from the selected world's binding; the selected car contributes only its
    /// sprites.
    /// </summary>
    protected BaseCar carPhysics => selectedWorld.value.binding.carPhysics;
    private string selectedLevelLabel => selectedWorld.value.getLevelLabel(selectedLevelNumber);
    
    /// <summary>
    /// Deactivates the buy-all content object on every screen in the given list.
    /// </summary>
    public void buyAllSetActive(bool active, bool worldSelectActive,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, ScreensBinding screens) {
      foreach (var buy in buyWholeGameScreens) buy.buyAllContent.gameObject.SetActive(false);
    }

    private bool loadLevel(
      LevelNumber level, WorldModel world, BaseCar car, Option<CarSprites> carSprites,
      ScreensBinding screens
    ) {
      // Rejects the request unless in MENU, which blocks a second load while one is loading or
      // being played.
      if (loadState != LoadState.MENU) {
        if(Log.isInfo) Log.info("Load level called in wrong state: " + loadState);
        return false;
      }

      loadState = LoadState.LOADING;
      world.levelStarted(level);

      // Gravity is set per world before the scene loads, so the level starts with that world's
      // value.
      Physics2D.gravity = new Vector2(0, world.binding.gravity);
      screens.loading.gameObject.SetActive(true);

      var levelLabel = world.getLevelLabel(level);
      var sceneName = world.getSceneName(level);
      // Declared before assignment so the handler can unsubscribe itself, making it one-shot;
      // otherwise every later level start would run afterLevelLoad again.
      Act<Level> loadHandler = null;
      loadHandler = _ => {
        Level.onLevelStart -= loadHandler;
        loadState = LoadState.PLAYING;
        afterLevelLoad(
          levelLabel, world, car, carSprites, level, screens, 
          adsPart.bannerIsShowing, false
        );
      };
      Level.onLevelStart += loadHandler;

      // LoadScene without a mode replaces the currently loaded scenes, so the finishing setup
      // waits for Level.onLevelStart.
      SceneManager.LoadScene(sceneName);
      return true;
    }

    /// <summary>
    /// Runs once the level scene reports it has started: hides the loading screen, activates and
    /// initialises the play screen with the current selection and mission, then runs the world's
    /// load callbacks.
    /// </summary>
    private void afterLevelLoad(
      string label, WorldModel world, BaseCar car, Option<CarSprites> carSprites,
      LevelId levelId, ScreensBinding screens, IRxVal<bool> moveGUIUp, bool testMode
    ) {
      levelsLoaded++;
      screens.revive.refresh();

      screens.loading.gameObject.SetActive(false);
      screens.play.gameObject.SetActive(true);

      // Forces a collection right after the scene switch, before the race begins.
      GC.Collect();
      // Converts the world number and level value into the id the play screen uses for mission
      // matching.
      var worldLevelId = WorldLevelId.convertNrToWorldLevelId(world.worldNr, (uint) levelId.value);
      sc.changeScreen(screens.play.init(
        car, carSprites, world.binding, label, levelId, moveGUIUp, testMode, gameData.drasatorAnimsPrefab, currentMission.value,
        worldLevelId, highestWorldLevelUnlocked(), gameCoinsTpl._1, boostSelected));

      // World-specific callbacks run only after the play screen has been switched to.
      foreach (var l in world.onLoadCallbacks) { l.run(); }
    }

    /// <summary>
    /// Picks the last unlocked world in wModels order; LINQ Last throws when no world is unlocked.
    /// </summary>
    public HighestWorldLevelUnlocked highestWorldLevelUnlocked() {
      var currentWorld = wModels.Where(w => w.isUnlocked.value).Last();
      return new HighestWorldLevelUnlocked(currentWorld);
    }
  }
}
