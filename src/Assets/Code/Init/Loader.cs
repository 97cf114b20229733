/*
 * Runs the game's startup as one coroutine. It waits for a callback-based API to initialise, sets
 * up prefs and analytics, starts fetching configs, and loads the main scene additively. It then
 * waits for the configs, runs slot initialisation, forces a garbage collection and unloads the
 * loader scene. The slider goes from 0 to sceneLoadStart at the first stage, moves through
 * [sceneLoadStart, sceneLoadEnd] while the scene loads, and then climbs by equal slices past
 * sceneLoadEnd as each later stage starts. Stage timings go to the log and analytics through a
 * static stopwatch and nested timing scopes.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Diagnostics;
using AdvancedInspector;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Screens;
using Assets.Code.Utils;
using GreedyGame.Runtime;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using TypeSafe;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Init {
public class Loader : MonoBehaviour, IMB_Start, IMB_OnValidate {
  [SerializeField] [RangeValue(0, 1)] private float sceneLoadStart = 0.2f;
  [SerializeField] [RangeValue(0, 1)] private float sceneLoadEnd = 0.7f;
  [SerializeField] private RuntimeSceneRef mainScene;
  [SerializeField] private Slider slider;
  [SerializeField] private Text status;
  [SerializeField] private Texts texts;

  /// <summary>
  /// Counts loadProgress calls. Each stage start and the final "loaded" call share it, so it picks
  /// the slider slice for the next step.
  /// </summary>
  uint currentStep;

  /// <summary>
  /// Inspector wait limits in seconds, defaulting to the ObroViaLoader constants. They are turned
  /// into Duration values only when passed on.
  /// </summary>
  [SerializeField] private float waitForBackgroundFetchForCaching =
    ObroViaLoader.DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING.seconds;

  [SerializeField] private float waitForGeocodingNotCachedS =
    ObroViaLoader.DEFAULT_WAIT_FOR_GEOCODING_NOT_CACHED.seconds;

  [SerializeField] private float waitForGeocodingCachedS =
    ObroViaLoader.DEFAULT_WAIT_FOR_GEOCODING_CACHED.seconds;

  [SerializeField] private float waitForConfigsNotCachedS =
    ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED.seconds;

  [SerializeField] private float waitForConfigsCachedS =
    ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_CACHED.seconds;

  static void progressEvent(
    int percentage, Duration stageDuration, LORVARELAnalytics analytics
  ) => registerTime(
    $"Progress {percentage}%", stageDuration, analytics, null
  );

  /// <summary>
  /// Scene-load progress thresholds, in ascending order; loadMain reports an analytics event as
  /// each one is crossed.
  /// </summary>
  static readonly ImmutableArray<float> eventsOnProgress = 
    ImmutableArray.Create(0.25f, 0.5f, 0.75f, 1.0f);

  /// <summary>
  /// Static, so it keeps running across repeated initialize runs in one process; a second Start
  /// call on a running Stopwatch does not reset it.
  /// </summary>
  static readonly Stopwatch total = new Stopwatch();

  /// <summary>
  /// Equals the number of InitStageName values and sets how many slices the range after the scene
  /// load is cut into.
  /// </summary>
  static readonly int REST_TOTAL_STEPS = Enum.GetValues(typeof(InitStageName)).Length;

  static void registerTime(
    string name, Duration stageDuration, LORVARELAnalytics analytics, string stageStr
  ) {
    // Total time since the stopwatch started, which is after analytics setup, so that setup is not
    // counted.
    var totalDuration = new Duration((int) total.ElapsedMilliseconds);
    const string scope = "Loader";
    if (Log.isInfo) {
      // A null stageStr falls back to the stage time in milliseconds; Timing callbacks pass their
      // own formatted string instead.
      stageStr = stageStr ?? $"stage={stageDuration.millis}ms";
      Log.info($"[{scope} stopwatch] {name}: total={totalDuration.millis}ms {stageStr}");
    }

    // Reported whether or not info logging is on.
    analytics.report(new AE_Loader_StageTiming(name, stageDuration, totalDuration), false);
  }

  public void Start() {
    ObroVia.gameStart();
    startInit(false, null);
  }

  public void startInit(bool isLevelTestMode, Action onFinish) {
    if (Log.isDebug) Log.rdebug($"[{nameof(Loader)}] Starting init - test={isLevelTestMode}");
    StartCoroutine(initialize(isLevelTestMode, onFinish));
  }

  /// <summary>
  /// With the defaults 0.2 and 0.7, the scene load covers 0.5 of the bar and the remaining stages
  /// cover 0.3.
  /// </summary>
  float sceneLoadRange => sceneLoadEnd - sceneLoadStart;
  float restLoadRange => 1.0f - sceneLoadEnd;

  void sceneLoadProgress(float p) {
    // Maps scene progress p into the scene band, e.g. p = 0.5 gives 0.2 + 0.5 * 0.5 = 0.45.
    slider.value = sceneLoadStart + p * sceneLoadRange;
  }

  void loadProgress(Option<string> statusText) {
    // An empty option leaves the previous status text in place.
    foreach (var s in statusText) status.text = s;
    const string scope = nameof(Loader);

    // Step 0 (the first stage) gives 0 and step 1 gives exactly sceneLoadEnd. With sceneLoadEnd
    // 0.7 and, say, 10 stage values, step 3 gives 0.7 + 2 * 0.1 * 0.3 = 0.76.
    slider.value = currentStep == 0 ? 0 : 
      sceneLoadEnd + (currentStep-1) * (1.0f / REST_TOTAL_STEPS) * restLoadRange;
    if (Log.isDebug) Log.rdebug($"[{scope} {nameof(loadProgress)}] step={currentStep} slider={slider.value} {statusText}");
    currentStep++;
  }
  
  /// <summary>
  /// Picks the shorter or longer wait depending on whether a cached config exists; the config wait
  /// receives this as a function.
  /// </summary>
  Duration configFetchMaxTime(bool hasCached) =>
    Duration.fromSeconds(hasCached ? waitForConfigsCachedS : waitForConfigsNotCachedS);

  IEnumerator initialize(bool isLevelTestMode, Action onFinish) {
    Log.info("android id = " + DrasatorAnalytics.androidID);
    status.text = texts.startInitialization;
    // Yields a frame so the status text is drawn before the blocking work.
    yield return null;

    var beltarixInited = false;
    BeltarixApi.init(() => { beltarixInited = true; });
    // Polls once per frame until the init callback fires; if it never fires, the coroutine waits
    // here forever.
    while (!beltarixInited) {
      yield return null;
    }

    DrasatorPrefs.init();
    
    var analyticsDeps = new ObroVia.AnalyticsDependencies(
      obroViaAnalytics: ObroViaAnalytics.googleAnalytics,
      firebaseAnalytics: ObroViaAnalytics.firebaseAnalytics,
      flurryClient: ObroViaAnalytics.flurryAnalytics,
      settings: LORVARELAnalyticsSettings.instance,
      analytics: a => new BeltarixTLPAnalytics(a)
    );
    // Wrapped in LoaderAnalytics, so events from this loader are dropped when running in the
    // editor.
    LORVARELAnalytics analytics = new LoaderAnalytics(new BeltarixTLPAnalytics(new LORVARELAnalyticsReal(
      gaClient: analyticsDeps.gaClient,
      firebaseClient: analyticsDeps.firebaseAnalytics,
      flurryClient: analyticsDeps.flurry,
      settings: analyticsDeps.settings
    )));

    var cPrefs = DrasatorPrefs.instance;
    // On abandonment, reports the current screen. When that screen is a PlayScreen, it also
    // reports that the first race was abandoned.
    DrasatorAnalytics.onAppAbandoned.subscribe(_ => {
      if (Log.isInfo) Log.info("App abandoned, reporting to analytics.");
      var screen = LORVARELSettings.currentScreen.map(sd => sd.screen);
      analytics.report(new AE_DrasatorAbandonGame(cPrefs, screen), false);
      foreach (var sd in screen)
        if (sd is PlayScreen)
          AE_FirstRaceExts.report(analytics, AE_FirstRace.Action.AppAbandoned, true);
    });
    analytics.report(new AE_DrasatorLaunch(Application.internetReachability, cPrefs), false);
    analytics.report(new AE_ScreenView("Preload screen"), true);

    total.Start();
    ILog log = Log.defaultLogger;
    ITiming timing = new Timing(data => registerTime(
      data.scope, data.duration, 
      analytics, $"stage={data.durationStr}"
    ));
    // Root scope that is closed after the GC stage, so every stage scope nests inside it.
    timing.openScope("root");

    // Starting a stage advances the slider and status and opens a timing scope named after the
    // stage; finishing closes the innermost scope. Starts and finishes must therefore pair up and
    // nest.
    var stageReporting = new StageReporting<InitStageName>(
      s => { loadProgress(stageNameToText(s)); timing.openScope(s.ToString()); },
      _ => timing.closeScope()
    );
    
    // Captured before the fetch begins and passed to the config wait together with
    // configFetchMaxTime.
    var startTime = Duration.fromSeconds(Time.realtimeSinceStartup);
    stageReporting.start(InitStageName.StartFetchConfigs);
    yield return null;
    
    // The returned stage object is kept and awaited only after the main scene has loaded.
    var startFetchConfigsStage = ObroViaLoader.startFetchConfigs(
      waitForBackgroundFetchForCaching: Duration.fromSeconds(waitForBackgroundFetchForCaching),
      waitForGeocodingCachedDuration: Duration.fromSeconds(waitForGeocodingCachedS),
      waitForGeocodingNoCachedDuration: Duration.fromSeconds(waitForGeocodingNotCachedS),
      gameCfgVer: gameCfgVer, configUrls: LORVARELSettings.configurationUrls,
      analytics: analytics, log: log
    );
    stageReporting.finish(InitStageName.StartFetchConfigs);

    // --------------------------------------------------------------------
    // Stage: main scene loading
    // --------------------------------------------------------------------
    yield return loadMain(analytics);

    // --------------------------------------------------------------------
    // Main
    // get a reference to Main script component
    // load Main game data
    // --------------------------------------------------------------------
    var main = FindObjectOfType<Main>();
    // Stops the coroutine early: onFinish is not invoked and the loader scene stays loaded.
    if (main.gameData == null) {
      Log.error($"{nameof(Main)}#{nameof(Main.gameData)} is null!");
      yield break;
    }
    var noAdsSku = main.gameData.gameIAPs.noAds.skuForPlatform(Application.platform);

    yield return mainLoaded(main, stageReporting);

    // --------------------------------------------------------------------
    // Stage: Wait for configs
    // --------------------------------------------------------------------
    stageReporting.start(InitStageName.WaitingForConfigs);
    yield return null;
    // Waits in a nested coroutine; the limit comes from configFetchMaxTime.
    yield return startFetchConfigsStage.waitForGameCfgEnumerator(
      startTime, configFetchMaxTime,
      analytics: analytics, log: log
    );
    stageReporting.finish(InitStageName.WaitingForConfigs);

    stageReporting.start(InitStageName.ParsingGameConfig);
    yield return null;
    var configs = DefaultGameConfigs.fkrs;
    stageReporting.finish(InitStageName.ParsingGameConfig);
    // Built on first access only, if the slot initialisation asks for it.
    var ggLazyInstance = F.lazy(() => 
      new GreedyGameInstance(new RealGreedyGameAgent(GreedyGameAgent.Instance))
    );

    // --------------------------------------------------------------------
    // Stage: slots initialization
    // --------------------------------------------------------------------
    yield return InitializationController.init(
      stageReporting, main, isLevelTestMode, configs, analyticsDeps, ggLazyInstance, 
      timing, log
    );

    #region GC.Collect

    stageReporting.start(InitStageName.GC);
    // The yield lets the new status show for a frame before the collection blocks.
    yield return null;
    GC.Collect();
    stageReporting.finish(InitStageName.GC);
    // The final slider step after the GC stage, showing the loaded text.
    loadProgress(texts.loaded.some());
    yield return null;

    #endregion

    timing.closeScope();
    
    // --------------------------------------------------------------------
    // Unload Loader scene.
    // --------------------------------------------------------------------
    var loaderScene = SceneManager.GetSceneByName(SRScenes.Loader.name);
    // Unloaded by build index; onFinish runs after this call.
    SceneManager.UnloadScene(loaderScene.buildIndex);

    onFinish?.Invoke();
  }
  
  static CfgVer gameCfgVer {
    get {
      switch (FKRsGeneratedBuildInfo.flavor) {
        case GameFlavor.Advanced:
          // The interpolations are constant, giving "advanced-2", "pony-2", and "fkrs-3" for any
          // other flavour.
          return new CfgVer($"advanced-{2}");
        case GameFlavor.Pony:
          return new CfgVer($"pony-{2}");
      }
      return new CfgVer($"fkrs-{3}");
    }
  }

  IEnumerator loadMain(LORVARELAnalytics analytics) {
    status.text = texts.loadingMainScene;
    yield return null;
    
    var startTime = Time.realtimeSinceStartup;
    var elapsed = new Fn<Duration>(() => 
      Duration.fromSeconds(Time.realtimeSinceStartup - startTime)
    );
    // Reports 0% before the async load starts.
    progressEvent(0, elapsed(), analytics);
    
    var sceneLoading = SceneManager.LoadSceneAsync(
      mainScene.sceneName, LoadSceneMode.Additive
    );

    var progressEventIdx = 0;
    while (!sceneLoading.isDone) {
      // Inner loop so one frame can report several crossed thresholds: a jump from 0.1 to 0.8
      // reports 25, 50 and 75 together.
      while (
        progressEventIdx < eventsOnProgress.Length &&
        sceneLoading.progress >= eventsOnProgress[progressEventIdx]
      ) {
        progressEvent(
          Mathf.RoundToInt(eventsOnProgress[progressEventIdx] * 100), elapsed(), analytics
        );
        progressEventIdx++;
      }
      sceneLoadProgress(sceneLoading.progress);
      yield return null;
    }
    
    // Reported after isDone, whether or not the 100% threshold was crossed inside the loop.
    progressEvent(100, elapsed(), analytics);
  }

  static IEnumerator mainLoaded(Main main, StageReporting<InitStageName> stageReporting) {
    stageReporting.start(InitStageName.MiscInit);
    yield return null;
    // Set once, before the main objects are wired up.
    Application.targetFrameRate = 60;

    // --------------------------------------------------------------------
    // Init WaterSplash
    // --------------------------------------------------------------------
    WaterSplash.init(main.splashGo, main.smokeGo);

    // --------------------------------------------------------------------
    // Init AudioPlayer
    // --------------------------------------------------------------------
    AudioPlayer.init(new AudioPlayer(main.audioBinding));

    initGiftiz();
    
    stageReporting.finish(InitStageName.MiscInit);
  }

  /// <summary>
  /// Returns the text of the first entry matching the stage, so the first of any duplicate wins; no
  /// match gives None.
  /// </summary>
  Option<string> stageNameToText(InitStageName name) => 
    texts.stageTexts.collectFirst(t => (t.stage == name).opt(t.text));

  /// <summary>
  /// Inspector pair mapping a stage to the status text shown when it starts.
  /// </summary>
  [Serializable]
  struct InitStageText {
    public InitStageName stage; public string text;
  }

  [Serializable]
  struct Texts {
    public InitStageText[] stageTexts;
    public string startInitialization, loadingMainScene, loaded;
  }

  static void initGiftiz() {
  }
  /// <summary>
  /// Keeps sceneLoadStart no higher than sceneLoadEnd. For example, 0.8 and 0.5 become 0.5 and 0.5,
  /// which leaves a scene band of zero width.
  /// </summary>
  public void OnValidate() {
    sceneLoadStart = Math.Min(sceneLoadStart, sceneLoadEnd);
    sceneLoadEnd = Math.Max(sceneLoadStart, sceneLoadEnd);
  }
}
}
