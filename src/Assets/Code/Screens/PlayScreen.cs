/*
 * Runs one play session of a level. init(...) builds the session: it finds the level and start
 * point, spawns the car and the world's play UI, wires coin, star, finish, collision and
 * wheel-sound handlers, and starts the level or endless run. Until init(...) has finished,
 * FixedUpdate and LateUpdate return at once. After that, FixedUpdate feeds the player's controls
 * into car physics and tracks timing, shake and distance, and LateUpdate moves the camera, updates
 * the HUD and checks for a loss. The state moves from PLAYING to FINISHED and then WON through
 * finish(), or to LOST through lose(), and continueGame() returns it to PLAYING. levelEnded(...)
 * publishes the result on `finished`, while a one-second ping and several events re-check the
 * active mission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Advanced;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using AudioType = Assets.Code.Sounds.AudioType;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Only one screen is tracked statically: init() stores it, but `instance` hides it until
  /// init(...) has set `initialized`.
  /// </summary>
  public class PlayScreen : Screen, IMB_FixedUpdate, IMB_OnEnable, IMB_LateUpdate {
    [SerializeField] private float cameraShakeMagnitude = 0.2f;
    /// <summary>
    /// When the car's velocity changes by more than this between two physics steps, a 0.5 s camera
    /// shake starts. The magnitude above is the size of each random offset.
    /// </summary>
    [SerializeField] private float cameraShakeThreshold = 10f;

    public Camera camera;
    public Audio coinAudio;
    [SerializeField, FormerlySerializedAs("distanceText")]
    private Text timeDistanceText;
    [SerializeField]
    private Text timeDistanceLetter;
    [SerializeField] private GameCoinsView coinsView;
    [SerializeField] private Rigidbody2D coinPrefab;
    [SerializeField] private GameObject jaltavanAnimPrefab;
    [SerializeField] private GameObject jaltavanCoinParticlesPrefab;

    public struct CarInput {
      public readonly bool forward;
      public readonly bool back;
      public readonly float tilt;

      public CarInput(bool forward, bool back, float tilt) {
        this.forward = forward;
        this.back = back;
        this.tilt = tilt;
      }
    }

    public enum PlayState {
      PLAYING, FINISHED, LOST, WON
    }
    /// <summary>
    /// Pushed by levelEnded(...) and by the debug console entries registered in Start().
    /// </summary>
    private readonly Subject<LevelCompletedData> _finished = new Subject<LevelCompletedData>();
    public Observable<LevelCompletedData> finished => _finished;

    private static Option<PlayScreen> _instance = F.none<PlayScreen>();
    /// <summary>
    /// Reads none between init() and the end of init(...), and again once disable(...) clears
    /// `initialized`.
    /// </summary>
    public static Option<PlayScreen> instance => _instance.filter(ps => ps.initialized);
    public static Option<BaseCar> carInstance => instance.map(ps => ps.car);
    private static event Act<PlayScreen> _onPlayScreenInitialized;
    /// <summary>
    /// If a screen is already initialized, the callback runs once right away. Otherwise it is
    /// queued until the end of init(...), which invokes the queue once and then clears it.
    /// </summary>
    public static void onPlayScreenInitialized(Act<PlayScreen> callback) {
      foreach (var ps in instance) {
        callback(ps);
        return;
      }
      _onPlayScreenInitialized += callback;
    }
    private readonly RxRef<PlayState> _state = new RxRef<PlayState>(PlayState.PLAYING);
    public IRxVal<PlayState> state => _state;
    private Option<FinishPlace> finishedPlace = F.none<FinishPlace>();

    private readonly RxRef<int> _coins = new RxRef<int>(0);
    private IRxVal<int> coins => _coins;
    public readonly RxRef<int> achievementStars = new RxRef<int>(0);
    /// <summary>
    /// Sound instance ID mapped to how many plays of that sound are still within their cooldown.
    /// carCollision raises the count and a delayed callback lowers it.
    /// </summary>
    private readonly Dictionary<int, int> activeCollisionSounds = new Dictionary<int, int>();
    /// <summary>
    /// Its `active` flag is turned on by pause() and turned off by resume() and continueGame().
    /// </summary>
    private readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0, false);

    // Current car being driven.
    private BaseCar car;
    private EndlessLevel endless;
    private DrasatorEvents drasatorEvents;

    /**
     * Whether the level is won. Only set once <see cref="finished"/> has been dispatched.
     *
     * In practice endless mode is always won since there is no finish.
     **/
    public bool levelWon { get; private set; }

    [NonSerialized]
    // ReSharper disable once FieldCanBeMadeReadOnly.Global
    public bool moveCamera = true;

    /// <summary>
    /// The camera target is kept at least this far above the level's bottom line, before the
    /// world's cameraY offset is added.
    /// </summary>
    private const float MIN_CAMERA_Y = 4f;

    /// <summary>
    /// Below bottomLineZ - 20, LateUpdate calls lose().
    /// </summary>
    private const float DEATH_Y = -20;
    /// <summary>
    /// The wait between finish() and the switch to WON. It falls back to 0.5 s unless the level
    /// enables its own delay.
    /// </summary>
    private float finishDelaySeconds;

    private float shakeSeconds;

    /// <summary>
    /// Set only by finish(). refreshMission needs it for the end-of-level mission types, so a loss
    /// never completes those types.
    /// </summary>
    private readonly RxRef<bool> _levelEnded = new RxRef<bool>(false);

    private Vector2 prevVelocity;
    /// <summary>
    /// Used together with startFrame to compute the average fps reported by levelEnded(...).
    /// </summary>
    private float realStartTime;
    private int startFrame;
    private int reviveCount;
    /// <summary>
    /// Kept at the current time while an AdvancedCar has not started driving, so play time counts
    /// from the moment driving begins.
    /// </summary>
    private float startedDrivingTime;
    /// <summary>
    /// Stops advancing once the state leaves PLAYING, which freezes getLevelPlayTime().
    /// </summary>
    private float currentTime;
    private bool prevGoForward;
    /// <summary>
    /// Counts changes of forward from released to pressed, not the physics steps spent holding it.
    /// </summary>
    private int clickedGoTimes;

    private GameObject levelGO;
    private Level level;
    private WorldBindingLevelPart worldLp;
    private Option<MissionDataWithDesc> currentMission = F.none<MissionDataWithDesc>();
    private bool initialized = false;
    private bool toggledGoButton;
    /// <summary>
    /// gotForce() sets this to 5 and every FixedUpdate lowers it by one. Shake stays blocked while
    /// it is &gt;= 0, which covers six physics steps.
    /// </summary>
    private int pauseShakeframes;
    public bool pauseShake;

    private PlayUI.PlayUI playUI;
    private Dictionary<int, SoundInfo> collisionSounds;
    private readonly List<AchievementStar> specialObjectsFound = new List<AchievementStar>();
    private bool paused = false;
    /// <summary>
    /// When set, these three override the world's zoom, zoom speed and move speed in LateUpdate.
    /// init(...) clears them.
    /// </summary>
    public Option<float> customCameraZoom = F.none<float>();
    public Option<float> customCameraZoomSpeed = F.none<float>();
    public Option<float> customCameraMoveSpeed = F.none<float>();
    [NonSerialized]
    public float customShakeSeconds;
    [NonSerialized]
    public float customShakeMagnitude;

    /// <summary>
    /// Whole meters covered from the endless start position, using 4 world units per meter.
    /// </summary>
    private float distance;
    public bool missionCompleted = false;
    private WorldLevelId currentWorldLevel;
    private WorldLevelId highestWorldLevel;

    private bool boostUsed = false;

    private Coroutine missionPinger;
    private WorldBinding world;
    private GameCoinsModel coinsModel;
    private Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;
    private LevelId levelId;

    public override bool useBackground => false;

    public override bool recordInHistory => false;

    protected override void init() {
      _instance = this.some();
      camera.transparencySortMode = TransparencySortMode.Orthographic;
    }

    /// <summary>
    /// Registers debug console entries that push a made-up win with fixed values for finish places
    /// 1 to 5, without touching the real state.
    /// </summary>
    public void Start() {
      Act<uint> testFinishedAct = place => _finished.push(new LevelCompletedData(true, 111, achievementStars.value, clickedGoTimes, getLevelPlayTime(), 100f, F.opt(car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(adv.backflips.value, adv.frontflips.value, adv.perfectRun.value)), 10000f, F.some(new FinishPlace(place)), gameMode: EndlessLevel.GameMode.Normal));
      DConsole.instance.onShow += dc => {
        var dcr = dc.registrarFor("RC racing");
        dcr.register("On Finished place 1st", () => testFinishedAct(1));
        dcr.register("On Finished place 2nd", () => testFinishedAct(2));
        dcr.register("On Finished place 3rd", () => testFinishedAct(3));
        dcr.register("On Finished place 4th", () => testFinishedAct(4));
        dcr.register("On Finished place 5th", () => testFinishedAct(5));
      };
    }

    public void FixedUpdate() {
      if (!initialized) return;

      var controls = playUI.fixedUpdateControls();
      // toggledGoButton is a keyboard toggle from TestingShortcuts. It counts as holding forward.
      var forward = controls.forward || toggledGoButton;
      if (forward) analytics.report(AE_FirstRace.Action.FirstAcceleratePress, true);
      var back = controls.back;
      var tilt = controls.tilt;

      if (Application.isEditor || Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsPlayer) {
        forward |= toggledGoButton;
      }

      // Clamped so that out-of-range input can't give the car more than full tilt.
      tilt = Mathf.Clamp(tilt, -1, 1);
      car.updatePhysics(forward, back, tilt);

      var advancedCar = car as AdvancedCar;
      if (advancedCar != null) {
        // Moves the play-time origin forward each step until the advanced car starts driving.
        if (!advancedCar.startedDriving) {
          startedDrivingTime = Time.time;
        }
      }

      if (_state.value == PlayState.PLAYING) {
        currentTime = Time.time;
      }

      // Edge detection: clickedGoTimes grows only on a step where forward becomes true.
      if (prevGoForward != forward) {
        prevGoForward = forward;

        if (forward) clickedGoTimes++;
      }

      var shouldCarSoundBePlaying = (forward || back) && car.controlsActive;
      if (car.carSprites && car.carSprites.customAudio) {
        car.carSprites.customAudio.fixedUpdate(shouldCarSoundBePlaying);
      }

      var velocity = car.body.velocity;
      // Compares velocity across consecutive physics steps. For example, going from (12,0) to
      // (1,0) is a change of 11, which exceeds the default threshold of 10 and restarts the 0.5 s
      // shake.
      if (!shakeIsPaused() && (prevVelocity - velocity).magnitude > cameraShakeThreshold) {
        shakeSeconds = 0.5f;

        if (worldLp.carShakeSound) worldLp.carShakeSound.play(1, AudioType.Sound);
      }
      pauseShakeframes--;

      prevVelocity = velocity;

      // Offset along x from the endless start position, or from x = 0 when there is no
      // EndlessLevel, in 4-unit meters. For example, x = 37 gives floor(37/4) = 9. Positions
      // behind the start clamp to 0.
      var distanceInt = Mathf.FloorToInt((car.body.transform.position.x - (endless?.playerStartPos.x ?? 0)) / 4);
      distance = distanceInt > 0 ? distanceInt : 0;
    }

    /// <summary>
    /// Never negative. For example, currentTime 42.5 and startedDrivingTime 12.0 give 30.5 s.
    /// </summary>
    public float getLevelPlayTime() {
      return Mathf.Max(currentTime - startedDrivingTime, 0);
    }

    public void LateUpdate() {
      if (!initialized) return;
      if (TestingShortcuts.enabled) {
        if (Input.GetKeyDown(KeyCode.R)) eventStream.push(ScreenEventRestartClicked.instance);
        if (Input.GetKeyDown(KeyCode.A)) toggledGoButton = !toggledGoButton;
        if (Input.GetKeyDown(KeyCode.F)) finish();
      }

      var pos = car.body.transform.position;
      // Zoom depends on speed. For example, an initial zoom of -20 with cameraSpeedZoom 0.5 at
      // speed 10 gives z = -25, unless customCameraZoom replaces it.
      var cameraZ = world.initialCameraZoom - (world.cameraSpeedZoom * car.body.velocity.magnitude);
      foreach (var cameraZoom in customCameraZoom) cameraZ = cameraZoom;
      var nextCameraPos = new Vector3(pos.x, pos.y, cameraZ);
      // Keeps the camera from following the car down below the level's floor.
      if (nextCameraPos.y < MIN_CAMERA_Y + level.bottomLineZ) nextCameraPos.y = MIN_CAMERA_Y + level.bottomLineZ;
      nextCameraPos.x += 7f; // camera goes a lot further than game objects
      nextCameraPos.y += world.cameraY;

      // Both shakes add a random unit-sphere offset every frame. This also moves z, so the zoom
      // jitters as well.
      if (shakeSeconds > 0) {
        shakeSeconds -= Time.unscaledDeltaTime;
        nextCameraPos += Random.onUnitSphere * cameraShakeMagnitude;
      }

      if (customShakeSeconds > 0) {
        customShakeSeconds -= Time.unscaledDeltaTime;
        nextCameraPos += Random.onUnitSphere * customShakeMagnitude;
      }

      var realMoveCamera = moveCamera;
      // In the editor, holding the right mouse button freezes the camera so the scene can be
      // inspected.
      if (Application.isEditor && Input.GetMouseButton(1)) realMoveCamera = false;

      // World level number 6 shows the distance in meters. Every other level shows the elapsed
      // play time in seconds.
      if (currentWorldLevel.levelNr == 6) {
        timeDistanceText.text = $"{distance}";
        timeDistanceLetter.text = "m";
      } else {
        timeDistanceText.text = $"{Mathf.FloorToInt(getLevelPlayTime())}";
        timeDistanceLetter.text = "s";
      }

      if (realMoveCamera) {
        var cameraMoveSpeed = world.cameraMoveChangeSpeed;
        foreach (var speed in customCameraMoveSpeed) cameraMoveSpeed = speed;

        var oldCamPos = camera.transform.position;
        var cameraZoomSpeed = world.cameraZoomChangeSpeed;
        foreach (var speed in customCameraZoomSpeed) cameraZoomSpeed = speed;
        // Eases toward the target using unscaled time, so the camera keeps moving while time is
        // stopped. For example, speed 5 with a 0.02 s frame closes 10% of the gap that frame.
        camera.transform.position = new Vector3(
          Mathf.Lerp(oldCamPos.x, nextCameraPos.x, Time.unscaledDeltaTime * cameraMoveSpeed),
          Mathf.Lerp(oldCamPos.y, nextCameraPos.y, Time.unscaledDeltaTime * cameraMoveSpeed),
          Mathf.Lerp(oldCamPos.z, nextCameraPos.z, Time.unscaledDeltaTime * cameraZoomSpeed)
        );
      }

      // While a Drasator event or boost is running, falling below the death line and the car's lost
      // flag are both ignored.
      if (!drasatorEvents.eventRunning && !drasatorBoostRunning()) {
        // lose() ignores calls outside PLAYING, so both checks firing in the same frame only count
        // once.
        if (pos.y < DEATH_Y + level.bottomLineZ) lose();
        if (car.lost) lose();
      }
    }

    /// <summary>
    /// False for every play UI that is not a DrasatorPlayUI.
    /// </summary>
    private bool drasatorBoostRunning() {
      var drasatorUI = playUI as DrasatorPlayUI;
      return drasatorUI?.boostRunning ?? false;
    }

    /// <summary>
    /// Resets per-run state and builds the session, in order. If the level root or the start
    /// position is missing, it returns early with `initialized` still false, so the update methods
    /// stay idle.
    /// </summary>
    public PlayScreen init(BaseCar carPrefab, Option<CarSprites> carSprites, WorldBinding world, string label, LevelId levelId, IRxVal<bool> moveGUIUp, bool isTestMode, DrasatorAnimations drasatorAnimsPrefab, Option<MissionDataWithDesc> missionOpt, WorldLevelId currentWorldLevel, WorldLevelId highestLevel, GameCoinsModel coinsModel, Option<Act<DrasatorPlayUI.BoostType>> boostChosen) {
      DrasatorPrefs.instance.newRace();
      this.world = world;
      this.coinsModel = coinsModel;
      this.levelId = levelId;

      reviveCount = 0;
      nameSuffix = label;
      customCameraZoomSpeed = F.none<float>();
      customCameraZoom = F.none<float>();
      customCameraMoveSpeed = F.none<float>();
      camera.farClipPlane = world.cameraFarClip;
      moveCamera = true;
      levelWon = false;

      specialObjectsFound.Clear();

      levelGO = GameObject.Find("Level");
      level = levelGO?.GetComponent<Level>();

      endless = FindObjectOfType<EndlessLevel>();

      // A missing worldBindingLp is logged and replaced by an empty part, so later reads of
      // worldLp do not hit null.
      worldLp = F.opt(level?.worldBindingLp).getOrElse(() => {
        Log.error($"{nameof(Level)}.{nameof(Level.worldBindingLp)} is empty on {label}");
        return new WorldBindingLevelPart();
      });

      WaterSplash.initWorld(worldLp.splashParticles);

      finishDelaySeconds = level != null && level.useFinishDelay ? level.finishDelaySeconds : 0.5f;
      var startPos = GameObject.Find("Level/Start Position");
      if (levelGO == null || startPos == null) {
        Log.error(
          $"Can't initialize level. [scene name={SceneManager.GetActiveScene().name}]"
          + $"[levelGO={levelGO}][startPos={startPos}]"
        );
        return this;
      }

      // Clean state
      prevGoForward = false;
      clickedGoTimes = 0;
      _coins.value = 0;
      distance = 0;
      achievementStars.value = 0;
      toggledGoButton = false;
      realStartTime = Time.realtimeSinceStartup;
      startedDrivingTime = Time.time;
      startFrame = Time.frameCount;
      _state.value = PlayState.PLAYING;
      _levelEnded.value = false;

      // Car
      car = Instantiate(carPrefab);
      // The car is placed at the start position but at the world's car depth.
      car.transform.position = startPos.transform.position.with3(z: world.carZ);

      foreach (var sprites in carSprites) car.addSprites(sprites, worldLp.carAudioGroup);

      playUI = world.playUIPrefab.clone(parent: transform);

      // Each play UI type is initialized only if the cloned prefab is of that type. The Drasator
      // UI's buttons are routed into eventStream.
      foreach (var ui in F.opt(playUI as StandardPlayUI)) ui.init(gameConfig, selectedWorld.value.binding, moveGUIUp);
      foreach (var drasatorUI in F.opt(playUI as DrasatorPlayUI)) {
        drasatorUI.restartButton.uiClick().subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
        drasatorUI.homeButton.uiClick().subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
      }
      var drasatorAnims = Instantiate(drasatorAnimsPrefab);
      boostUsed = false;

      var spritesBinding = car.carSprites.GetComponentInChildren<DrasatorCarSpritesBinding>();
      drasatorEvents = new DrasatorEvents(car, drasatorAnims, this, spritesBinding, coinPrefab);

      // Runs only for the first race since install. fireExtinguished is shared by both handlers,
      // so a fire skip is reported only if trigger 1 fires before any event activation.
      if (DrasatorPrefs.instance.racesSinceInstallation == 1) {
        // Only track first race.
        var fireExtinguished = false;
        drasatorEvents.onActivateEvent.subscribeWhileAlive(gameObject, _ => {
          analytics.report(AE_FirstRace.Action.FirstFireExtinguish, true);
          fireExtinguished = true;
        });

        DrasatorLevelEvents.onTrigger.subscribeWhileAlive(gameObject, eventId => {
          switch (eventId) {
            case 1: // Fire
              if (!fireExtinguished) analytics.report(AE_FirstRace.Action.FirstFireSkip, true);
              break;
            case 2: // Elevator
              analytics.report(AE_FirstRace.Action.FirstElevatorCleared, true);
              break;
            case 3: // Walls
              analytics.report(AE_FirstRace.Action.FirstBehindTheWallsCleared, true);
              break;
            default:
              Log.error($"Invalid Drasator Level Event ID [{eventId}]");
              break;
          }
        });
      }

      // The Drasator and RC UIs need a Car. Other BaseCar types skip both.
      foreach (var iCar in F.opt(car as Car)) {
        foreach (var drasatorUI in F.opt(playUI as DrasatorPlayUI)) {
          drasatorUI.init(iCar, drasatorEvents, () => boostUsed = true, analytics, coinsModel, boostModels, camera, boostChosen, eventStream);
        }

        foreach (var rc in F.opt(playUI as RCPlayUI)) {
          rc.init(iCar, _state);
          // The RC UI reports the finish place here. levelEnded(...) sends it out and then resets
          // it.
          rc.onRCFinished.subscribe(place => finishedPlace = place.some());
        }
      }

      foreach (var tp in F.opt(playUI as TankPlayUI)) tp.init(car);
      foreach (var fp in F.opt(playUI as FirefighterPlayUI)) fp.init(car);
      foreach (var ui in F.opt(playUI as AdvancedPlayUI)) ui.init(this, (AdvancedCar) car, world.getAchievements(levelId));

      car.init(true);
      foreach (var aCar in F.opt(car as AdvancedCar)) aCar.initAdvanced(_state);

      // Start camera above the car.
      startPos.SetActive(false);
      camera.transform.position = startPos.transform.position.with3(z: world.initialCameraZoom);
      car.finishTrigger.subscribe(_ => this.finish());

      // Starts 10 s in the past so the first special coin plays its animation right away. After
      // that, at most one animation plays every 3 seconds.
      var nextJaltavanAnim = Time.time - 10;

      car.carTrigger.subscribe(c => {
        // A coin?
        var go = c.gameObject;
        // The tag is cleared so repeated trigger contacts during the fly-away animation don't
        // count the coin again. The rigidbody is removed so physics does not fight the tween.
        if (go.activeSelf && c.CompareTag("coin")) {
          c.tag = "Untagged";
          _coins.value++;
          coinsModel.coins++;
          foreach (var rb in F.opt(c.attachedRigidbody))
            Destroy(rb);
          var goTransform = go.transform;
          var pos = goTransform.position;

          // The coin rises 80 units over 1.5 s while scaling to 2 in the first 0.5 s, and is
          // destroyed when the sequence completes.
          DOTween.Sequence()
            .Append(goTransform.DOMove(new Vector3(pos.x, pos.y + 80, pos.z), 1.5f).SetEase(Ease.OutCubic))
            .Insert(0, goTransform.DOScale(2, 0.5f))
            .OnComplete(() => Destroy(go));

          var customSound = worldLp.customCoinSound;
          // A coin whose GreedyGameCoin has jaltavanSkin set is worth 3 in total: the 1 above plus
          // 2 here. It also spawns particles.
          foreach (var jaltavanSkin in F.opt(go.GetComponent<GreedyGameCoin>())) {
            if (jaltavanSkin.jaltavanSkin) {
              _coins.value += 2;
              coinsModel.coins += 2;
              Instantiate(jaltavanCoinParticlesPrefab, jaltavanSkin.transform.position, Quaternion.identity);

              if (Time.time >= nextJaltavanAnim) {
                nextJaltavanAnim = Time.time + 3;
                Instantiate(jaltavanAnimPrefab);
              }
            }
          }
          if (customSound) {
            customSound.play(1, AudioType.Sound);
          } else {
            AudioPlayer.play(coinAudio);
          }
        }
        // An achievement star ?
        else {
          // Stars are checked right away so that a FindObject mission completes without waiting
          // for the one-second ping.
          var star = go.GetComponent<AchievementStar>();
          if (star) {
            achievementStars.value++;
            specialObjectsFound.Add(star);
            refreshMission();

            star.gameObject.SetActive(false);
          }
        }
      });

      prevVelocity = Vector2.zero;
      // Hit sounds are keyed by sprite instance ID. Incomplete entries are logged and skipped.
      collisionSounds = new Dictionary<int, SoundInfo>();
      foreach (var data in worldLp.hitSoundData) {
        if (data.sprite == null || data.sound == null) {
          Log.error($"Hit Sound Data element is not set in [{worldLp.name}]");
          continue;
        }

        var instId = data.sprite.GetInstanceID();
        collisionSounds[instId] = data.sound;
      }

      car.collisions.subscribe(carCollision);

      var driveSounds = new Dictionary<int, ContinuousSoundPlayer>();
      Option<ContinuousSoundPlayer> prevSound = F.none<ContinuousSoundPlayer>();

      // Each configured surface sprite gets its own ContinuousSoundPlayer on the car body. A later
      // entry for the same sprite replaces the map value, but its player is still added.
      foreach (var data in worldLp.driveSoundData) {
        if (data.sprite == null || data.sound == null) {
          Log.error($"Drive Sound Data element is not set in [{worldLp.name}]");
          continue;
        }

        var instId = data.sprite.GetInstanceID();
        ContinuousSoundPlayer csp = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
        csp.init(data.sound, false, AudioType.Sound);
        driveSounds[instId] = csp;
      }

      // On each wheel-contact change, the previous drive sound stops. The sound mapped to the new
      // surface sprite, if any, starts at a volume set by the current speed ratio.
      car.wheelTouch.subscribe(opt => {
        foreach (var cs in prevSound) cs.stop();
        prevSound = opt.flatMap(spr => driveSounds.get(spr.GetInstanceID()).tap(sp => sp.playWithVolume(car.getCurrentSpeedRatio())));
      });
       
      // Keeps the active drive sound's volume in step with speed on every physics step of the car.
      car.onFixedUpdate.subscribe(_ => {
        if(prevSound.isSome) {
          prevSound.get.setVolume(car.getCurrentSpeedRatio());
        }
      });

      // Level ends
      var finish = GameObject.Find("Level/Finish");
      if (finish != null) {
        // Something reasonable.
        finish.transform.localPosition = finish.transform.localPosition.with3(z: 0.1f);
      }

      // Sets interpolation on the scene's 2D rigidbodies so they move smoothly between physics
      // steps.
      foreach (var rb in SceneExts.findObjectsOfTypeAll<Rigidbody2D>(SceneManager.GetActiveScene()))
        rb.interpolation = RigidbodyInterpolation2D.Interpolate;

      foreach (var plugin in world.gameObject.GetComponents<BaseGamePlugin>()) plugin.init(world, this, car);

      // In test mode, neither the endless run nor the level is started.
      if (!isTestMode) {
        if (isEndless()) {
          endless.startEndless(car);
        } else {
          endless.startLevel(levelId.value, car);
        }
      }

      // Set before the queued callbacks run, so any code they call sees `instance` as some.
      initialized = true;

      _onPlayScreenInitialized?.Invoke(this);
      _onPlayScreenInitialized = null;

      // A previous session's pinger is stopped before a new one re-checks the mission every
      // second.
      missionPinger?.stop();
      missionPinger = ASync.EveryXSeconds(1, () => {
        refreshMission();
        return true;
      });

      missionCompleted = false;
      this.currentWorldLevel = currentWorldLevel;
      highestWorldLevel = highestLevel;
      currentMission = F.none<MissionDataWithDesc>();
      // The mission is kept only if it applies to this world level. Its popup is pushed after a
      // one-second delay.
      foreach (var mission in missionOpt) {
        if (mission.isMissionForWorldLevel(currentWorldLevel, highestLevel)) {
          currentMission = missionOpt;
          ASync.WithDelay(1, () => eventStream.push(new ScreenEventMission(ScreenEventMission.PopupMode.ShowMission, mission)));
        } else {
          currentMission = F.none<MissionDataWithDesc>();
        }
      }

      return this;
    }

    /// <summary>
    /// Endless mode is identified by level id value 5.
    /// </summary>
    public bool isEndless() {
      return levelId.value == 5;
    }

    /// <summary>
    /// Parental gate, revive and shop screens open on top of play: time is stopped and the session
    /// is kept. Any other screen tears down the UI and loads the empty scene.
    /// </summary>
    public override bool disable(Screen newScreen) {
      if (newScreen is ParentalGateScreen || newScreen is ReviveScreen || newScreen is Coins.ShopScreen) {
        pause();
        disable();
        return true;
      } else {
        if (playUI) {
          disable();
          Destroy(playUI.gameObject);
          initialized = false;
        }
        SceneManager.LoadScene((int)SRScenes.Empty);
        return recordInHistory;
      }
    }

    private void pause() {
      paused = true;
      stopTime.active = true;
    }

    public void resume() {
      paused = false;
      stopTime.active = false;
    }

    /// <summary>
    /// Resumes when the screen is shown again after one of the overlay screens paused it.
    /// </summary>
    public void OnEnable() {
      if (paused) {
	      resume();
      } 
    }

    /// <summary>
    /// Losses with reviveCount 0 to 5 open the revive screen. The seventh loss, at count 6, ends
    /// the level. The state stays LOST either way.
    /// </summary>
    public void lose() {
      if (_state.value != PlayState.PLAYING) return;
      _state.value = PlayState.LOST;

      if (reviveCount < 6) {
        eventStream.push(new ScreenEventOpenReviveScreen(reviveCount));
        if (car.carSprites && car.carSprites.customAudio) car.carSprites.customAudio.pause();
      } else {
        levelEnded(false);
      }

      reviveCount++;

      playUI.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Valid only from LOST. It restores time, the UI and the car, and sets the car's
    /// lastWheelCollision and lastMoveTime to the current time.
    /// </summary>
    public void continueGame() {
      if (_state.value != PlayState.LOST) return;
      if (car.carSprites && car.carSprites.customAudio) car.carSprites.customAudio.resume();
      stopTime.active = false;
      playUI.gameObject.SetActive(true);
      _state.value = PlayState.PLAYING;
      foreach (var iCar in F.opt(car as Car)) {
        iCar.lastWheelCollision = Time.time;
        iCar.lastMoveTime = Time.time;
      }
      car.lost = false;

      // The car respawns at the start of the next level part, or at the current part's start if no
      // next part exists. Rotation and velocities are cleared.
      var nextLevelPartBinding = F.opt(endless.currentDriving.Next);

      nextLevelPartBinding.voidFold(
        () => car.body.transform.position = endless.currentDriving.Value.playerStartPos.position,
        part => car.body.transform.position = part.Value.playerStartPos.position
      );

      car.body.transform.rotation = Quaternion.identity;
      car.body.velocity = Vector2.zero;
      car.body.angularVelocity = 0;
    }

    /// <summary>
    /// Switches to FINISHED at once, then to WON after finishDelaySeconds before publishing the
    /// result.
    /// </summary>
    private void finish() {
      if (_state.value != PlayState.PLAYING) return;
      _state.value = PlayState.FINISHED;

      if (worldLp.finishSound) {
        // The finish sound's object is kept across scene loads, so it keeps playing when the
        // screen loads another scene.
        DontDestroyOnLoad(worldLp.finishSound.play(1, AudioType.Sound).gameObject);
      }

      playUI.completedLevel(getLevelPlayTime());
      _levelEnded.value = true;
      ASync.WithDelay(finishDelaySeconds, () => {
        _state.value = PlayState.WON;
        levelEnded(won: true);
      }, this);
    }

    /// <summary>
    /// In endless mode, levelWon is true even when `won` is false.
    /// </summary>
    public void levelEnded(bool won) {
      analytics.report(won ? AE_FirstRace.Action.Cleared : AE_FirstRace.Action.Failed, true);
      levelWon = endless.gameMode == EndlessLevel.GameMode.Endless || won;

      // Mission state is checked one last time before the pinger stops and before currentMission
      // is cleared below.
      refreshMission();

      missionPinger.stop();
      float timeLapsed = Time.realtimeSinceStartup - realStartTime;
      int deltaFrame = Time.frameCount - startFrame;

      // Average fps over the whole session. For example, 1800 frames in 60 real seconds gives 30.
      float fps = deltaFrame / timeLapsed;
      _finished.push(new LevelCompletedData(won, _coins.value, achievementStars.value, clickedGoTimes, getLevelPlayTime(), fps, F.opt(car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(adv.backflips.value, adv.frontflips.value, adv.perfectRun.value)), distance, finishedPlace, endless.gameMode));
      foreach (var mission in currentMission) {
        eventStream.push(new ScreenEventMission(ScreenEventMission.PopupMode.Summary, mission));
      }

      currentMission = F.none<MissionDataWithDesc>();
      finishedPlace = F.none<FinishPlace>();
      distance = 0;
    }

    public void gotForce() {
      pauseShakeframes = 5;
    }

    /// <summary>
    /// Paused by the gotForce() frame window or by the public pauseShake flag.
    /// </summary>
    public bool shakeIsPaused() => pauseShakeframes >= 0 || pauseShake;

    /// <summary>
    /// The hit sound comes from a SoundOnCarCollision on the other rigidbody first. Failing that,
    /// it comes from the sprite of the collider, then of the rigidbody, looked up in
    /// collisionSounds. With no sprite, nothing plays.
    /// </summary>
    private void carCollision(Collision2D col) {
      SoundInfo sound = null;

      var rigidbody = col.rigidbody;

      if (rigidbody && rigidbody.gameObject) {
        var sndColl = rigidbody.gameObject.GetComponent<SoundOnCarCollision>();
        if (sndColl) sound = sndColl.sound;
      }

      if (sound == null) {
        Sprite sprite = null;

        var colliderGo = col.collider ? col.collider.gameObject : null;
        if (colliderGo) {
          sprite = getSpriteForSound(colliderGo);
        }

        if (!sprite) {
          if (rigidbody && rigidbody.gameObject) {
            sprite = getSpriteForSound(rigidbody.gameObject);
          }
        }

        if (!sprite) return;

        var instId = sprite.GetInstanceID();
        collisionSounds.TryGetValue(instId, out sound);
      }

      if (sound != null) {
        var velocity = col.relativeVelocity.magnitude;
        var bounciness = col.collider.sharedMaterial != null ? col.collider.sharedMaterial.bounciness : 0;
        // Bouncy materials sound softer. For example, a relative speed of 12 with bounciness 0.5
        // counts as 8. Below 2, no sound plays.
        velocity /= 1 + bounciness;
        if (velocity < 2) return;
        var soundId = sound.GetInstanceID();
        activeCollisionSounds.TryGetValue(soundId, out var soundCount);
        // Only 4 'simple' concurrent sounds.
        var canPlay = velocity < 8 && soundCount < 1 || soundCount < 4;
        // If sound describes custom parameters to limit concurrency...
        if (sound.customDelay) {
          // With customDelay set, maxSimultaneousSounds replaces the limit of 4, and a soft hit
          // with no active copy still plays.
          canPlay = velocity < 8 && soundCount < 1 || soundCount < sound.maxSimultaneousSounds;
        }
        if (canPlay) {
          activeCollisionSounds[soundId] = ++soundCount;
          var src = sound.play(1, AudioType.Sound);
          // Soft hits scale the volume linearly. For example, speed 4 plays at half volume.
          if (velocity < 8) src.volume *= velocity / 8;

          // Free space after 0.2s to play more frequent.
          var targetDelay = 0.2f;
          if (sound.customDelay) {
            targetDelay = sound.delayBetweenSounds;
          }
          // The slot frees up after 0.2 s, or after the sound's own delay, so the count only
          // limits overlapping plays.
          ASync.WithDelay(targetDelay, () => activeCollisionSounds[soundId]--);
        }
      }
    }

    /// <summary>
    /// Prefers the SpriteRenderer's sprite. If there is none, it uses a SpriteSoundReference's
    /// sprite, and otherwise returns null.
    /// </summary>
    internal static Sprite getSpriteForSound(GameObject go) {
      var spriteRenderer = go.GetComponent<SpriteRenderer>();
      if (spriteRenderer && spriteRenderer.sprite) {
        return spriteRenderer.sprite;
      } else {
        var spriteSound = go.GetComponent<SpriteSoundReference>();
        if (spriteSound) {
          return spriteSound.sprite;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns full volume unless the world part enables distance-based volume.
    /// </summary>
    public float soundEffectVolume(Vector3 position) {
      if (world && worldLp.useSoundEffectPlayerDistance) {
        return ContinuousSoundInfo.calculateVolume(position, worldLp.soundDistanceCurve, worldLp.soundMaxDistance);
      }

      return 1;
    }

    /// <summary>
    /// The play UI handles back when it exists. Otherwise the base screen does.
    /// </summary>
    public override bool handleBack() {
      if (playUI) return playUI.handleBack();
      return base.handleBack();
    }

    /// <summary>
    /// Once a mission completes, no further checks run until init(...) clears missionCompleted. The
    /// end-of-level types complete without a Complete popup, and levelEnded(...) pushes a Summary
    /// popup afterward.
    /// </summary>
    private void refreshMission() {
      if (missionCompleted) return;
      foreach (var mission in currentMission) {
        switch (mission.data.type) {
          case MissionType.CollectCoins:
            if (_coins.value >= mission.data.goal) {
              completeMission(mission);
            }
            break;
          case MissionType.CompleteHighestLevel:
            if (_levelEnded.value && currentWorldLevel == highestWorldLevel) {
              completeMission(mission, false);
            }
            break;
          case MissionType.FindObject:
            bool found = false;
            foreach (var obj in specialObjectsFound) {
              if (obj.objectId == mission.data.goal)
                found = true;
            }

            if (found) {
              completeMission(mission);
            }
            break;
          case MissionType.GoXMetersInEndless:
            foreach (var level in mission.data.missionLevel) {
              // Checked for each listed world level. For example, distance 250 meets a goal of 200
              // only on a matching level.
              if (distance >= mission.data.goal && currentWorldLevel.Equals(level)) {
                completeMission(mission);
              }
            }
            break;
          case MissionType.CompleteLevelInXSeconds:
            foreach (var level in mission.data.missionLevel) {
              // Play time is floored. For example, 29.7 s counts as 29, which meets a 30-second
              // goal.
              if (_levelEnded.value && levelWon && (Mathf.FloorToInt(getLevelPlayTime()) <= mission.data.goal) && currentWorldLevel.Equals(level)) {
                completeMission(mission, false);
              }
            }
            break;
          case MissionType.DontUsePowerup:
            foreach (var level in mission.data.missionLevel) {
              // boostUsed is set by the Drasator UI callback passed in init(...).
              if (boostUsed == false && _levelEnded.value && currentWorldLevel.Equals(level))
                completeMission(mission, false);
            }
            break;
        }
      }
    }

    private void completeMission(MissionDataWithDesc mission, bool pushCompleteEvent = true) {
      if (pushCompleteEvent)
        eventStream.push(new ScreenEventMission(ScreenEventMission.PopupMode.Complete, mission));

      missionCompleted = true;
    }

    /// <summary>
    /// init(...) passes whatever boostModels holds to the Drasator UI, so this has to be called
    /// before init(...) to take effect.
    /// </summary>
    public void initDrasator(Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels) {
      this.boostModels = boostModels;
    }
  }
}
