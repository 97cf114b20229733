/*
 * Runs the in-race HUD for this car mode: boost selection, one boost button with a level-scaled
 * cooldown, an event button, and pause. init must run first, because Update and FixedUpdate read
 * the car and events it stores. If any non-NONE boost is unlocked, init pauses and opens a popup,
 * and the player's choice creates the boost button. Clicking that button starts one of five
 * effects, mostly as coroutines stepped on physics ticks. FixedUpdate keeps a short queue of car
 * frames that the time-shift effect replays backwards, and it steers the car while the rocket flag
 * is set. Pause, resume and time shift all toggle the shared stopTime multiplier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Bindings;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Sounds;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI
{
  /// <summary>
  /// Implements the Update, FixedUpdate and OnDisable hooks through its interfaces; pause handling
  /// also goes through handleBack and the button subscriptions made in init.
  /// </summary>
  public class DrasatorPlayUI : StandardPlayUI, IMB_Update, IMB_FixedUpdate, IMB_OnDisable
  {
    [SerializeField] UIDownUpForwarder eventButton = null;
    [SerializeField] UIClickForwarder settingsButton = null;
    [SerializeField] public UIClickForwarder restartButton = null;
    [SerializeField] public UIClickForwarder homeButton = null;
    [SerializeField] public UIClickForwarder resumeButton = null;
    [SerializeField] Transform boostImagePatrent = null;
    [SerializeField] List<BoostIconBinding> boostIcons = null;
    /// <summary>
    /// Holds the full cooldown of the chosen boost, overwritten in createBoostButton, so that
    /// Update can turn cooldownLeft into a fill fraction.
    /// </summary>
    [SerializeField, FormerlySerializedAs("cooldown")] float boostCooldown = 0;
    [SerializeField] public BoostType boostType;
    [SerializeField] RCPlayUI.CarSpeedParameters turboParameters = null;
    [SerializeField] float turboDuration = 0;
    [SerializeField] float breakDuration = 0;
    [SerializeField] float jumpSpeedReduction = 0;
    [SerializeField] bool useEditedTimeShift = false;
    [SerializeField] float timeShiftRecordDuration = 0;
    [SerializeField] float timeShiftReverseDuration = 0;
    [SerializeField] float rocketDuration = 0;
    [SerializeField] float rocketSpeed = 0;
    [SerializeField] float rocketDirection = 0;

    /// <summary>
    /// Each curve maps the boost model's level to a bonus added to a base value; at level 15 the
    /// turbo curve adds 1.5 s to turboDuration.
    /// </summary>
    [SerializeField, Group("Boost curves")] AnimationCurve turboDurationPerLevel = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(15, 1.5f) } };
    [SerializeField, Group("Boost curves")] AnimationCurve breakReducePerLevel = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(15, 2.25f) } };
    [SerializeField, Group("Boost curves")] AnimationCurve jumpForcePerLevelX = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(15, 45f) } };
    [SerializeField, Group("Boost curves")] AnimationCurve jumpForcePerLevelY = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(15, 45) } };
    /// <summary>
    /// Keyed to level 3, unlike the level-15 curves, so the time-shift bonus reaches 1.5 s at level
    /// 3.
    /// </summary>
    [SerializeField, Group("Boost curves")] AnimationCurve timeShiftDurationPerLevel = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(3, 1.5f) } };
    [SerializeField, Group("Boost curves")] AnimationCurve rocketDurationPerLevel = new AnimationCurve { keys = new[] { new Keyframe(0, 0), new Keyframe(15, 2.25f) } };


    /// <summary>
    /// Cooldown in seconds by level: 15 s at level 0, falling to 3 s at level 15 for turbo.
    /// </summary>
    [SerializeField, Group("Boost cooldown curves")] AnimationCurve turboCooldown = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 15),
        new Keyframe(15, 3)
      }
    };
    [SerializeField, Group("Boost cooldown curves")] AnimationCurve breakCooldown = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 15),
        new Keyframe(15, 1)
      }
    };
    [SerializeField, Group("Boost cooldown curves")] AnimationCurve jumpCooldown = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 15),
        new Keyframe(15, 3)
      }
    };
    [SerializeField, Group("Boost cooldown curves")] AnimationCurve timeShiftCooldown = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 15),
        new Keyframe(3, 3)
      }
    };
    [SerializeField, Group("Boost cooldown curves")]AnimationCurve rocketCooldown = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 15),
        new Keyframe(15, 3)
      }
    };
    /// <summary>
    /// Extra seconds after the brake phase in which the brake routines keep holding speed at or
    /// below zero target.
    /// </summary>
    [SerializeField, Group("Boost misc curves")]AnimationCurve afterBreakDuration = new AnimationCurve
    {
      keys = new[]
      {
        new Keyframe(0, 1),
        new Keyframe(15, 1)
      }
    };

    [SerializeField, Group("Sounds")] ContinuousSoundPlayer rocketSound = null;
    [SerializeField, Group("Sounds")] ContinuousSoundPlayer timeShiftSound = null;
    [SerializeField, Group("Sounds")] SoundInfo boostSound = null;
    [SerializeField, Group("Sounds")] SoundInfo brakeSound = null;
    [SerializeField, Group("Sounds")] SoundInfo jumpSound = null;

    [SerializeField] GameObject pausePanel = null;
    [SerializeField] GameObject goIcon;
    [SerializeField] BoostPopup boostPopup = null;

    /// <summary>
    /// Decremented every Update with no lower bound, so it goes negative; a boost click is accepted
    /// only when it is 0 or less, and it starts at 0 so the first click works at once.
    /// </summary>
    float cooldownLeft;
    Car car;
    DrasatorPhysicsBinding drasatorBinding = null;
    DrasatorCarParticles drasatorParticles = null;
    PauseState pauseState = PauseState.PLAYING;

    public bool boostRunning { get; private set; }

    /// <summary>
    /// Oldest frame first; FixedUpdate trims it to timeShiftFrames entries and the time shift
    /// clears it after replaying.
    /// </summary>
    readonly Queue<RecordedFrame> positionHistory = new Queue<RecordedFrame>();
    int timeShiftFrames;

    Rigidbody2D[] carBodies;
    bool runRocketBoost;
    /// <summary>
    /// Velocity used only by rocketRoutine2, which flags runRocketBoost; FixedUpdate's steering
    /// then sets the bodies' velocity from currentRocketDirection instead.
    /// </summary>
    Vector2 rocketVelocity;
    /// <summary>
    /// Degrees, eased towards the terrain angle every physics step while runRocketBoost is set.
    /// </summary>
    float currentRocketDirection;

    Camera camera;
    bool boostSelectOpened = false;

    /// <summary>
    /// Shared by pause/resume and the time shift; whichever runs last decides whether it is active,
    /// and OnDisable always turns it off.
    /// </summary>
    TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0, false);

    static readonly WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();
    DrasatorEvents drasatorEvents;
    /// <summary>
    /// Stays empty when no boost is chosen, which makes Update's icon loop do nothing.
    /// </summary>
    Option<BoostIconBinding> boostIconGoOpt;

    DrasatorBoostModel boostModel;
    LORVARELAnalytics analytics = null;
    GameCoinsModel coins = null;


    /// <summary>
    /// Base duration plus level bonus, e.g. a base of 2 s at level 15 gives 3.5 s.
    /// </summary>
    float calculateTurboDuration()
    {
      return (this.turboDuration + this.turboDurationPerLevel.Evaluate(this.boostModel.level.value));
    }

    Vector2 calculateJumpForce()
    {
      float xForce = this.jumpForcePerLevelX.Evaluate(this.boostModel.level.value);
      float yForce = this.jumpForcePerLevelY.Evaluate(this.boostModel.level.value);
      return new Vector2(xForce, yForce);
    }

    float calculateTimeShiftDuration()
    {
      return (this.timeShiftRecordDuration + this.timeShiftDurationPerLevel.Evaluate(this.boostModel.level.value));
    }

    float calculateRocketDuration()
    {
      return this.rocketDuration + this.rocketDurationPerLevel.Evaluate(this.boostModel.level.value);
    }

    /// <summary>
    /// Higher levels shorten the brake, floored at 0.1 s: a base of 3 s at level 15 gives 0.75 s,
    /// while a base of 2 s gives -0.25, raised to 0.1.
    /// </summary>
    float calculateBreakDuration()
    {
      return Mathf.Max(this.breakDuration - this.breakReducePerLevel.Evaluate(this.boostModel.level.value), 0.1f);
    }
    com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream;

    /// <summary>
    /// Stores the dependencies, then either opens the boost selection or falls back to NONE, and
    /// finally wires the event, settings, resume, home and restart buttons.
    /// </summary>
    public void init(
      Car car, DrasatorEvents drasatorEvents, Action boostUsed, LORVARELAnalytics analytics, GameCoinsModel coins, Dictionary<BoostType, DrasatorBoostModel> boostModels, Camera camera, Option<Act<BoostType>> boostChosen
      , com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream
    )
    {
      this.car = car;
      this.drasatorEvents = drasatorEvents;
      // Starts on the time-shift model so that the history length below uses its level; the chosen
      // or NONE model replaces it later.
      this.boostModel = boostModels[BoostType.SANDS_OF_TIME];
      this.analytics = analytics;
      this.coins = coins;
      this.camera = camera;
      this.eventStream = eventStream;

      drasatorBinding = car.GetComponent<DrasatorPhysicsBinding>();
      goIcon.SetActive(true);
      // A missing binding returns before the popup and every button subscription, so those buttons
      // then do nothing.
      if (drasatorBinding == null)
      {
        Log.error(string.Format("{0} - no instance found", "DrasatorPhysicsBinding"));
        return;
      }

      // Uses the car's own particles when it has them, otherwise the binding's.
      car.drasatorParticles.voidFold(
        () => drasatorParticles = drasatorBinding.drasatorParticles,
        p => drasatorParticles = p
      );

      carBodies = car.GetComponentsInChildren<Rigidbody2D>();
      // Snapshot of the car's speed settings before any boost, used later to undo the turbo.
      var initialParameters = new RCPlayUI.CarSpeedParameters(car);    

      // History length in physics steps, computed once here from the time-shift model assigned
      // just above. For example, 1.5 s at a fixedDeltaTime of 0.02 gives 75 frames. A result of 0
      // keeps the history empty, so a time shift then skips the replay.
      timeShiftFrames = (calculateTimeShiftDuration() / Time.fixedDeltaTime).roundToInt();      

      // The popup is offered only if at least one non-NONE model is unlocked.
      if (boostModels.Count(pair => pair.Value.unlocked.value && pair.Key != BoostType.NONE) > 0)
      {
        // The popup completes the promise p with the picked model; until then the game stays
        // paused with the skip-ad pause event.
        Future<DrasatorBoostModel>.async(p =>
          {
            boostSelectOpened = true;
            boostPopup.gameObject.SetActive(true);
            new BoostPopup.Init(boostPopup, boostModels, p, this.boostImagePatrent.position);
            pause(true);
          }).onComplete(boost =>
          {
            foreach (var boostChosenVal in boostChosen)
              boostChosenVal(boost.type);

            boostPopup.gameObject.SetActive(false);
            boostSelectOpened = false;
            // Resume runs before the button exists, so the boost cannot be used while the popup is
            // up.
            resume();
            createBoostButton(boost, boostUsed, initialParameters);
          });
      }
      else
      {
        foreach (var boostChosenVal in boostChosen)
          boostChosenVal(BoostType.NONE);

        // No button is created on this path, so no boost can be triggered.
        boostModel = boostModels[BoostType.NONE];
        boostPopup.gameObject.SetActive(false);

      }
      pausePanel.gameObject.SetActive(false);


      // Fires on press rather than release.
      eventButton.onDown.subscribe(
        _ =>
        {
          drasatorEvents.activate();

        }
      );
      // All four buttons only toggle pause here; the same click pauses when playing and resumes
      // when paused.
      settingsButton.uiClick().subscribe(
        _ => togglePause()
      );

      resumeButton.uiClick().subscribe(
        _ => togglePause()
      );

      homeButton.uiClick().subscribe(
        _ => togglePause()
      );

      restartButton.uiClick().subscribe(
        _ => togglePause()
      );
    }

    /// <summary>
    /// Instantiates the first icon whose boostType matches the model; LINQ First throws if none
    /// matches.
    /// </summary>
    void createBoostButton(DrasatorBoostModel model, Action boostUsed, RCPlayUI.CarSpeedParameters initialParameters)
    {
      boostModel = model;
      var boostIcon = Object.Instantiate(boostIcons.First(ele => ele.boostType == boostModel.type));
      boostIcon.transform.SetParent(boostImagePatrent, false);
      boostCooldown = getCooldown(boostModel);
      boostIconGoOpt = boostIcon.some();
      boostIcon.gameObject.uiClick().subscribe(
      _ =>
      {
        // Clicks during cooldown are dropped without calling boostUsed.
        if (cooldownLeft > 0)
          return;
        boostUsed();
        resetCameraOverrides();
        // The cooldown restarts before the effect runs, so a new click is blocked even while the
        // effect coroutine is still going.
        cooldownLeft = getCooldown(boostModel);
        switch (boostModel.type)
        {
          case BoostType.BOOST:
            applyBoost(initialParameters);
            break;
          case BoostType.BREAK:
            StartCoroutine(breakRoutineV2());
            break;
          case BoostType.JUMP:
            applyJump();
            break;
          case BoostType.SANDS_OF_TIME:
            StartCoroutine(timeShiftRoutine());
            break;
          case BoostType.ROCKET:
            StartCoroutine(rocketRoutine3());
            break;
          // NONE still counts as a use and sets a cooldown of 0.
          case BoostType.NONE:
            break;

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    );
    }

    void resetCameraOverrides()
    {
      // PlayScreen.instance is enumerated as an optional value, so this clears the three camera
      // overrides only when a screen exists.
      foreach (var screen in PlayScreen.instance)
      {
        screen.customCameraZoomSpeed = F.none<float>();
        screen.customCameraZoom = F.none<float>();
        screen.customCameraMoveSpeed = F.none<float>();

      }
    }

    /// <summary>
    /// Flies the car in a fixed direction: rocketDirection 30 with rocketSpeed 10 gives velocity
    /// (8.66, 5) on every body each physics step, with the body rotation held at 30.
    /// </summary>
    IEnumerator rocketRoutine()
    {
      boostRunning = true;
      yield return waitFixed;
      car.setControlsActive(false);

      var endTime = Time.time + calculateRocketDuration();
      var directionRad = rocketDirection * Mathf.Deg2Rad;
      var velocity = new Vector2(Mathf.Cos(directionRad), Mathf.Sin(directionRad)) * rocketSpeed;
      while (Time.time < endTime)
      {
        car.body.rotation = rocketDirection;
        foreach (var carBody in carBodies)
          carBody.velocity = velocity;

        yield return waitFixed;
      }

      car.setControlsActive(true);
      boostRunning = false;
    }

    /// <summary>
    /// Fixes rotation and raises runRocketBoost for the rocket duration; the per-step velocity then
    /// comes from FixedUpdate.
    /// </summary>
    IEnumerator rocketRoutine2()
    {
      boostRunning = true;
      yield return waitFixed;
      car.setControlsActive(false);

      var endTime = Time.time + calculateRocketDuration();
      var directionRad = rocketDirection * Mathf.Deg2Rad;
      rocketVelocity = new Vector2(Mathf.Cos(directionRad), Mathf.Sin(directionRad)) * rocketSpeed;
      runRocketBoost = true;
      car.body.freezeRotation = true;

      while (Time.time < endTime)
      {

        yield return waitFixed;
      }

      runRocketBoost = false;
      car.body.freezeRotation = false;
      car.setControlsActive(true);
      boostRunning = false;
    }

    /// <summary>
    /// Swaps car colliders for rocket colliders and starts effects, lets FixedUpdate steer while
    /// runRocketBoost is set, then restores colliders, controls and effects in reverse.
    /// </summary>
    IEnumerator rocketRoutine3()
    {
      boostRunning = true;
      rocketSound.playWithTarget(car.gameObject, 1);
      foreach (var col in drasatorBinding.carColliders) col.enabled = false;
      foreach (var col in drasatorBinding.rocketColliders) col.enabled = true;
      foreach (var p in drasatorParticles.rocketParticles) p.setEmissionEnabled(true);

      drasatorParticles.rocketAnim.DORestart();
      drasatorParticles.rocketAnim.DOPlay();

      // Controls are turned off only after one physics step has passed.
      yield return waitFixed;
      car.setControlsActive(false);

      var endTime = Time.time + calculateRocketDuration();
      runRocketBoost = true;
      car.body.freezeRotation = true;
      // Steering starts from level (0°) on every launch, not from the previous rocket's angle.
      currentRocketDirection = 0;
      while (Time.time < endTime)
      {        
        yield return waitFixed;
      }

      runRocketBoost = false;
      car.body.freezeRotation = false;
      car.setControlsActive(true);

      foreach (var col in drasatorBinding.carColliders) col.enabled = true;
      foreach (var col in drasatorBinding.rocketColliders) col.enabled = false;
      foreach (var p in drasatorParticles.rocketParticles) p.setEmissionEnabled(false);
      rocketSound.fadeOut();

      drasatorParticles.rocketAnim.DOPlayBackwards();

      boostRunning = false;
    }

    /// <summary>
    /// Rewinds the car through positionHistory while a black copy stays at the oldest recorded
    /// pose; colliders are off and stopTime is active for the whole rewind.
    /// </summary>
    IEnumerator timeShiftRoutine()
    {
      boostRunning = true;
      timeShiftSound.playWithTarget(car.gameObject, 1);
      var carShadow = Object.Instantiate(car.carSprites);
      carShadow.enabled = false;
      foreach (var sprite in carShadow.GetComponentsInChildren<SpriteRenderer>())
      {
        sprite.color = Color.black;
        // Sorting order -100 draws the copy behind other sprites that use higher orders.
        sprite.sortingOrder = -100;
      }
      foreach (var text in carShadow.GetComponentsInChildren<TextMesh>())
      {
        text.color = Color.black;
      }
      foreach (var audioSource in F.opt(carShadow.GetComponent<AudioSource>()))
        audioSource.enabled = false;

      car.carSprites.fadeOut(0.3f, 0.3f);
      stopTime.active = true;
      foreach (var col in drasatorBinding.carColliders) col.enabled = false;
      // Waits one frame so the fade and collider changes take effect before the replay.
      yield return null;

      // Copied so that FixedUpdate enqueuing during the replay cannot change the frames being
      // read.
      var buffer = positionHistory.ToArray();
      if (buffer.Length >= 2)
      {
        // Recorded body positions are local, so the car root's position is added to place the copy
        // in the world.
        carShadow.transform.position = buffer[0].body.pos + car.transform.position;
        carShadow.transform.rotation = buffer[0].body.rotation;
        // Unscaled time is used, so the replay keeps advancing whatever the time scale is.
        var startTime = Time.unscaledTime;
        var endTime = startTime + timeShiftReverseDuration;
        while (Time.unscaledTime < endTime)
        {
          var timePortion = Mathf.InverseLerp(startTime, endTime, Time.unscaledTime);
          // Walks the index from newest to oldest: with 76 frames at 50% progress, indexFloat is
          // 37.5, which blends frames 37 and 38 halfway.
          var indexFloat = Mathf.Lerp(buffer.Length - 1, 0, timePortion);
          var index = Mathf.FloorToInt(indexFloat);
          var subIndex = Mathf.Repeat(indexFloat, 1);
          var frame = buffer[index];
          // The newest frame has no successor and is applied without blending.
          if (index < buffer.Length - 1)
          {
            var nextFrame = buffer[index + 1];
            frame = frame.lerp(nextFrame, subIndex);
          }
          frame.applyTransform(car);
          yield return null;
        }

        // Either stops the car dead or gives it the velocity recorded in the oldest frame.
        if (useEditedTimeShift)
        {
          car.body.velocity = Vector2.zero;
          car.body.angularVelocity = 0;
        }
        else
        {
          buffer[0].applyBody(car);
        }
      }

      // Clearing means a following time shift only replays frames recorded after this one ends.
      positionHistory.Clear();
      stopTime.active = false;
      yield return waitFixed;
      // The fixer object is active for exactly one physics step between the two waits.
      drasatorBinding.timeShiftFixer.gameObject.SetActive(true);
      yield return waitFixed;
      drasatorBinding.timeShiftFixer.gameObject.SetActive(false);

      foreach (var col in drasatorBinding.carColliders) col.enabled = true;
      car.carSprites.fadeIn(0.3f);
      Object.Destroy(carShadow.gameObject);
      timeShiftSound.fadeOut();
      boostRunning = false;
    }

    /// <summary>
    /// Divides horizontal speed by jumpSpeedReduction and zeroes vertical speed, then adds the
    /// level impulse: 20 m/s with a reduction of 2 becomes 10, then (45, 45) at level 15.
    /// boostRunning is not set here.
    /// </summary>
    void applyJump()
    {
      foreach (var p in drasatorParticles.jumpParticles)
        p.Play();


      car.body.velocity = new Vector2(car.body.velocity.x / jumpSpeedReduction, 0);
      car.body.AddForce(calculateJumpForce(), ForceMode2D.Impulse);
      if (jumpSound)
        jumpSound.play();
    }

    /// <summary>
    /// Caps both speed and angular speed at a share that falls from 100% at start to 0 at breakTime
    /// and stays 0 through the after-brake window; it only lowers values and never raises them.
    /// </summary>
    IEnumerator breakRoutine()
    {
      boostRunning = true;
      if (brakeSound)
        brakeSound.play();
      foreach (var p in drasatorParticles.breakParticles)
        p.Play();

      yield return waitFixed;
      var startTime = Time.time;
      var breakTime = startTime + calculateBreakDuration();
      var totalTime = breakTime + afterBreakDuration.Evaluate(boostModel.level.value);
      var body = car.body;
      var startVelocityMag = body.velocity.magnitude;
      var startAngularVelocity = Mathf.Abs(body.angularVelocity);

      while (Time.time < totalTime)
      {
        // Arguments are reversed, so the portion is 1 at startTime and 0 at breakTime, clamped
        // afterwards; with a 1 s brake, 0.25 s in gives 0.75, so 20 m/s is capped to 15.
        var velocityPortion = Mathf.InverseLerp(breakTime, startTime, Time.time);
        var targetVelocityMag = startVelocityMag * velocityPortion;
        var velocityMag = body.velocity.magnitude;
        if (velocityMag > targetVelocityMag)
        {
          body.velocity = body.velocity.normalized * targetVelocityMag;
        }
        var targetAngularVelocity = startAngularVelocity * velocityPortion;
        body.angularVelocity = Mathf.Clamp(body.angularVelocity, -targetAngularVelocity, targetAngularVelocity);
        yield return waitFixed;
      }
      boostRunning = false;
    }

    /// <summary>
    /// Same timing as breakRoutine, but only the horizontal component is capped; sign and vertical
    /// speed are kept, so the car can still fall.
    /// </summary>
    IEnumerator breakRoutineV2()
    {
      boostRunning = true;
      if (brakeSound)
        brakeSound.play();

      foreach (var p in drasatorParticles.breakParticles)
        p.Play();

      yield return waitFixed;
      var startTime = Time.time;
      var breakTime = startTime + calculateBreakDuration();
      var totalTime = breakTime + afterBreakDuration.Evaluate(boostModel.level.value);
      var body = car.body;
      var startVelocityX = Mathf.Abs(body.velocity.x);

      while (Time.time < totalTime)
      {
        var velocityPortion = Mathf.InverseLerp(breakTime, startTime, Time.time);
        var targetVelocityX = startVelocityX * velocityPortion;
        var velocityX = Mathf.Abs(body.velocity.x);
        if (velocityX > targetVelocityX)
        {
          // With a start of 12 m/s and a portion of 0.5, a velocity of (-10, -3) becomes (-6, -3).
          body.velocity = new Vector2(Mathf.Sign(body.velocity.x) * targetVelocityX, body.velocity.y);
        }
        yield return waitFixed;
      }
      boostRunning = false;
    }


    /// <summary>
    /// Applies the turbo speed settings and schedules the pre-boost settings to be reapplied after
    /// the turbo duration; the delay is tied to this component.
    /// </summary>
    void applyBoost(RCPlayUI.CarSpeedParameters initialParameters)
    {
      boostRunning = true;

      foreach (var p in drasatorParticles.boostParticles)
        p.setEmissionEnabled(true);

      turboParameters.apply(car);

      if (boostSound)
        boostSound.play();


      ASync.WithDelay(
        calculateTurboDuration(),
        () =>
        {
          initialParameters.apply(car);
          foreach (var p in drasatorParticles.boostParticles)
            p.setEmissionEnabled(false);
        }, monoBehaviourToAttachTo: this
      );
      // Cleared before the method returns, so the turbo period does not hide the event button in
      // Update.
      boostRunning = false;
    }

    public void Update()
    {
      cooldownLeft -= Time.deltaTime;
      var drasatorEvent = drasatorEvents.getDrasatorEvent();
      // The event button shows only when an event exists, no boost routine is flagged running, and
      // the game is playing.
      eventButton.gameObject.SetActive(drasatorEvent.isSome && !boostRunning && pauseState == PauseState.PLAYING);
      if (drasatorEvent.isSome)
      {
        var evt = drasatorEvent.get;
        // Converts the target to viewport coordinates (0 to 1) and scales them by the parent
        // canvas size.
        var screenBodyPos = (Vector2)this.camera.WorldToViewportPoint(evt.drasatorTarget.position);
        var rect = (RectTransform)eventButton.transform;
        var canvasSize = ((RectTransform)rect.parent).rect.size;
        // x is at least 100; y is measured down from the canvas top plus 150, e.g. a viewport y of
        // 0.8 on a height of 1000 gives -50.
        var x = Mathf.Max(screenBodyPos.x * canvasSize.x, 100f);
        var y = (screenBodyPos.y - 1) * canvasSize.y + 150f;
        rect.anchoredPosition = new Vector2(x, y);
      }
      foreach (var boostIconGo in this.boostIconGoOpt)
      {
        // 0 just after use and 1 once cooldown ends: a 15 s cooldown with 5 s left gives 0.67.
        boostIconGo.innerCircle.fillAmount = Mathf.InverseLerp(boostCooldown, 0, cooldownLeft);
        boostIconGo.gameObject.SetActive(drasatorEvents.eventRunning == false && pauseState == PauseState.PLAYING);
      }
    }

    public void FixedUpdate()
    {
      // Records one frame per physics step and drops the oldest beyond timeShiftFrames; with 0
      // frames the queue empties every step.
      positionHistory.Enqueue(new RecordedFrame(car));
      while (positionHistory.Count > timeShiftFrames)
        positionHistory.Dequeue();

      if (runRocketBoost)
      {
        var angle = 0f;
        // Casts 10 units to the right for terrain; with no hit the target angle stays 0 (level).
        var hit = Physics2D.Raycast(car.body.position, Vector2.right, 10, SRLayers.Terrain.mask);
        if (hit.collider != null)
        {
          Debug.DrawLine(car.body.position, hit.point);
          var normal = hit.normal;
          // Turns the hit normal 90° towards the right-pointing tangent: a left-facing wall (-1,
          // 0) gives (0, 1), i.e. 90° straight up, and a normal of (-0.707, 0.707) gives 45°.
          normal = normal.y < 0 ? new Vector2(-normal.y, normal.x) : new Vector2(normal.y, -normal.x);
          var targetRad = Mathf.Atan2(normal.y, normal.x);
          angle = targetRad * Mathf.Rad2Deg;
        }

        // Eases towards the target; at a step of 0.02 s, each step covers 20% of the remaining
        // angle.
        currentRocketDirection = Mathf.LerpAngle(currentRocketDirection, angle, Time.fixedDeltaTime * 10);
        car.body.rotation = currentRocketDirection;
        // Every body gets the same velocity at rocketSpeed along the current direction, replacing
        // any velocity from physics.
        foreach (var carBody in carBodies)
          carBody.velocity = new Vector2(Mathf.Cos(currentRocketDirection * Mathf.Deg2Rad), Mathf.Sin(currentRocketDirection * Mathf.Deg2Rad)) * rocketSpeed;
      }
    }

    /// <summary>
    /// Returns the distance to terrain within 10 units to the right, measured from a point
    /// startPoint units above the body, or 10 if nothing is hit.
    /// </summary>
    float raycastForRocket(float startPoint)
    {
      var rayPos = car.body.position + (Vector2.up * startPoint);
      var hit = Physics2D.Raycast(rayPos, Vector2.right, 10, SRLayers.Terrain.mask);
      Debug.DrawLine(rayPos, hit.point);
      if (hit.collider != null)
      {
        return hit.distance;
      }
      return 10;
    }

    /// <summary>
    /// Releases the time multiplier so that leaving this screen mid-pause or mid-rewind does not
    /// leave it active.
    /// </summary>
    public void OnDisable()
    {
      stopTime.active = false;
    }

    /// <summary>
    /// Works only from PLAYING; it activates stopTime, shows the pause panel, pushes the skip-ad or
    /// force-ad pause event and reports the coin count.
    /// </summary>
    void pause(bool skipAd)
    {
      if (pauseState != PauseState.PLAYING)
        return;

      pauseState = PauseState.PAUSED;
      stopTime.active = true;
      pausePanel.gameObject.SetActive(true);
      goIcon.SetActive(false);
      eventStream.push(skipAd ?  ScreenEventPauseClicked.instanceSkipAd :  ScreenEventPauseClicked.instanceForceAd);
      analytics.report(new AE_DrasatorPauseGame(coins.coins));
    }

    /// <summary>
    /// Works only from PAUSED; it does not push an event.
    /// </summary>
    void resume()
    {
      if (pauseState != PauseState.PAUSED)
        return;

      pauseState = PauseState.PLAYING;
      stopTime.active = false;
      pausePanel.gameObject.SetActive(false);
      goIcon.SetActive(true);
    }

    /// <summary>
    /// Always reports the back press as handled; while the boost popup is open it does nothing
    /// else.
    /// </summary>
    public override bool handleBack()
    {
      if (!boostSelectOpened)
        togglePause();
      return true;
    }

    void togglePause()
    {
      if (pauseState == PauseState.PAUSED)
      {
        resume();
      }
      else if (pauseState == PauseState.PLAYING)
      {
        pause(false);
      }
    }

    public void OnApplicationPause(bool pause)
    {
      if (pause)
      {
      }
    }

    /// <summary>
    /// Maps the model's level through the curve for its type: turbo at level 0 gives 15 s. NONE and
    /// unknown types give 0, and unknown types also log an error.
    /// </summary>
    public float getCooldown(DrasatorBoostModel boost)
    {
      switch (boost.type)
      {
        case BoostType.BOOST:
          return turboCooldown.Evaluate(boost.level.value);
        case BoostType.ROCKET:
          return rocketCooldown.Evaluate(boost.level.value);
        case BoostType.BREAK:
          return breakCooldown.Evaluate(boost.level.value);
        case BoostType.JUMP:
          return jumpCooldown.Evaluate(boost.level.value);
        case BoostType.SANDS_OF_TIME:
          return timeShiftCooldown.Evaluate(boost.level.value);
        case BoostType.NONE:
          return 0;

        default:
          Log.error("Unrecognized boost type");
          return 0;
      }
    }

    /// <summary>
    /// Values are explicit, so reordering members keeps the numbers stored in serialized fields.
    /// </summary>
    public enum BoostType
    {
      BOOST = 0,
      ROCKET = 2,
      JUMP = 3,
      SANDS_OF_TIME = 4,
      BREAK = 5,
      NONE = 6
    }

    /// <summary>
    /// One physics-step snapshot of the car: local transforms of the body and both wheels, plus the
    /// body's linear and angular velocity.
    /// </summary>
    struct RecordedFrame
    {
      public readonly RecordedTransform body;
      readonly RecordedTransform leftWheel;
      readonly RecordedTransform rightWheel;
      readonly Vector2 velocity;
      readonly float angularVelocity;

      RecordedFrame(
        RecordedTransform body, RecordedTransform leftWheel, RecordedTransform rightWheel,
        Vector2 velocity, float angularVelocity
      )
      {
        this.body = body;
        this.leftWheel = leftWheel;
        this.rightWheel = rightWheel;
        this.velocity = velocity;
        this.angularVelocity = angularVelocity;
      }

      public RecordedFrame(BaseCar car)
      {
        body = new RecordedTransform(car.body.transform);
        leftWheel = new RecordedTransform(car.leftWheel.transform);
        rightWheel = new RecordedTransform(car.rightWheel.transform);
        velocity = car.body.velocity;
        angularVelocity = car.body.angularVelocity;
      }

      /// <summary>
      /// Sets only the poses; velocities are applied separately through applyBody.
      /// </summary>
      public void applyTransform(BaseCar car)
      {
        body.apply(car.body.transform);
        leftWheel.apply(car.leftWheel.transform);
        rightWheel.apply(car.rightWheel.transform);
      }

      public void applyBody(BaseCar car)
      {
        car.body.velocity = velocity;
        car.body.angularVelocity = angularVelocity;
      }

      /// <summary>
      /// Blends every field by t, where 0 gives this frame and 1 gives next.
      /// </summary>
      public RecordedFrame lerp(RecordedFrame next, float t)
      {
        return new RecordedFrame(
          body.lerp(next.body, t),
          leftWheel.lerp(next.leftWheel, t),
          rightWheel.lerp(next.rightWheel, t),
          Vector2.Lerp(velocity, next.velocity, t),
          Mathf.Lerp(angularVelocity, next.angularVelocity, t)
        );
      }

      /// <summary>
      /// Holds a transform's local position and rotation, so the values are relative to its parent.
      /// </summary>
      public struct RecordedTransform
      {
        public readonly Vector3 pos;
        public readonly Quaternion rotation;

        RecordedTransform(Vector3 pos, Quaternion rotation)
        {
          this.pos = pos;
          this.rotation = rotation;
        }

        public RecordedTransform(Transform transform)
        {
          this.pos = transform.localPosition;
          this.rotation = transform.localRotation;
        }

        public void apply(Transform transform)
        {
          transform.localPosition = pos;
          transform.localRotation = rotation;
        }

        public RecordedTransform lerp(RecordedTransform next, float t)
        {
          return new RecordedTransform(
            Vector3.Lerp(pos, next.pos, t),
            Quaternion.Lerp(rotation, next.rotation, t)
          );
        }
      }
    }
  }
}
