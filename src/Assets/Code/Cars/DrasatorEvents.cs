/*
 * Drives a rider attached to a car. It tracks event-layer triggers that the car body enters and
 * picks one as the current target. When activate is called, it plays a scripted sequence against
 * that target's DrasatorEvent. Every frame it refreshes the target and pins the rider to the car's
 * anchor unless a sequence is moving him. It also switches on a slow-motion multiplier while an
 * unused event is in reach. The sequence disables controls, walks the car over the event, stops
 * it, animates the rider's jump, action and return, spawns coins, then restores controls and
 * clears the shared flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Code.Cars {
  public class DrasatorEvents {
    readonly BaseCar car;
    readonly DrasatorAnimations anims;
    readonly PlayScreen ps;
    readonly Subject<Unit> _onActivateEvent = new Subject<Unit>();
    /// <summary>
    /// Multiplier of 0.5; everyFrame turns it on while an unused event is reachable, and the end of
    /// a sequence or the car being disabled turns it off.
    /// </summary>
    readonly TimeScaleMultiplier timeScale = TimeScaleMultiplier.create(0.5f, false);
    readonly DrasatorCarSpritesBinding drasatorCarSprites;
    readonly Rigidbody2D coinPrefab;
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> onActivateEvent => _onActivateEvent;
    Collider2D activeTarget;
    bool hasTarget;
    bool animationsRunning;
    static readonly WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();
    /// <summary>
    /// Set by the Spine Complete handler to the clip that just finished; eventRoutine polls it to
    /// learn when the action clip has ended.
    /// </summary>
    global::Spine.Animation lastCompletedAnimation = null;

    /// <summary>
    /// Wires everything up. It turns slow motion off when the car is disabled and sets the initial
    /// drive clip and sorting order. It records completed clips, tracks event triggers entering and
    /// leaving the car body, starts the per-frame update and mirrors the car sprites' alpha onto
    /// the skeleton.
    /// </summary>
    public DrasatorEvents(
      BaseCar car, DrasatorAnimations anims, PlayScreen ps, DrasatorCarSpritesBinding drasatorCarSprites,
      Rigidbody2D coinPrefab
    ) {
      this.car = car;
      this.anims = anims;
      this.ps = ps;
      this.drasatorCarSprites = drasatorCarSprites;
      this.coinPrefab = coinPrefab;
      car.gameObject.EnsureComponent<OnDisableObs>().onDisable.subscribe(_ => {
        timeScale.active = false;
      });
      anims.animation.AnimationName =
        driveAnimationName(drasatorCarSprites.driveAnimation, anims);
      // The motorcycle drive uses sorting order 5, above renderers with lower orders; the car
      // drive uses -5.
      anims.skeletonRenderer.sortingOrder =
        drasatorCarSprites.driveAnimation ==
        DrasatorCarSpritesBinding.DriveAnimation.MOTORCYCLE
        ? 5 : -5;
      anims.animation.state.Complete += (state, trackIndex, loopCount) => {
        // On completion we set last completed animation to know that 
        // we can do post-cleanup.
        lastCompletedAnimation = state.GetCurrent(trackIndex).animation;
      };
      // Cached and starts off; eventRoutine toggles it only for FIRE events.
      waterEmission = anims.waterParticles.emission;
      waterEmission.enabled = false;
      var bodyObject = car.body.gameObject;
      bodyObject.EnsureComponent<Assets.Code.Utils.TriggerEnter2D>()
        .triggerEnter.filter(filter)
        .subscribe(c => {
          // Entries are not checked for duplicates on enter; exit removes one copy, and
          // refreshColliders removes every copy of a destroyed or disabled target.
          activeColliders.Add(c);
          refreshColliders();
        });
      bodyObject.EnsureComponent<Assets.Code.Utils.TriggerExit2D>()
        .triggerExit.filter(filter)
        .subscribe(c => {
          if (activeColliders.Contains(c)) {
            activeColliders.Remove(c);
            refreshColliders();
          }
        });

      ASync.EveryFrame(car, everyFrame);
      car.carSprites.alpha.subscribe(alpha => {
        anims.animation.skeleton.A = alpha;
      });
    }

    readonly List<Collider2D> activeColliders = new List<Collider2D>();

    /// <summary>
    /// An Option yields at most one item, so this starts one sequence when an unused event is in
    /// reach and does nothing otherwise. onActivateEvent listeners are notified before the
    /// coroutine starts.
    /// </summary>
    public void activate() {
      var enumerator = getDrasatorEvent().GetEnumerator();
      while (enumerator.MoveNext()) {
        var ce = enumerator.Current;
        _onActivateEvent.push(F.unit);
        car.StartCoroutine(eventRoutine(ce));
      }
    }

    /// <summary>
    /// True from the start of eventRoutine until its last step.
    /// </summary>
    public bool eventRunning;

    IEnumerator eventRoutine(DrasatorEvent ce) {
      ce.buttonClicked?.Invoke();
      eventRunning = true;
      // Marked used at once so getDrasatorEvent filters it out and a second activate cannot start it
      // again.
      ce.used = true;
      ps.pauseShake = true;
      car.setControlsActive(false);

      #region Walk to over target.
      var cBody = car.body;
      yield return waitFixed;

      var startX = cBody.position.x;
      var endX = ce.carPosition.position.x;

      // Walk time scales with distance at 0.04 s per unit on unscaled time; for example, a 25-unit
      // gap takes 1 s.
      foreach (var time in new CoroutineInterval((Mathf.Abs(startX - endX) * 0.04f).seconds(), TimeScale.UnityUnscaled)
      ) {
        cBody.MovePosition(new Vector2(Mathf.Lerp(startX, endX, time.value),
          cBody.position.y
        ));
        yield return waitFixed;
      }
      #endregion

      #region Stop the car.
      // Zeroes horizontal velocity each physics step for up to 3 unscaled seconds. It leaves early
      // once vertical speed has stayed under 1 for 10 consecutive steps.
      var executedFor = 0;
      foreach (var _ in new CoroutineInterval(3.seconds(), TimeScale.UnityUnscaled)) {
        cBody.velocity = new Vector2(0, cBody.velocity.y);
        if (Mathf.Abs(cBody.velocity.y) < 1) executedFor++;
        else executedFor = 0;
        if (executedFor >= 10) break;
        yield return waitFixed;
      }
      #endregion


      // Stops positionDrasator from snapping the rider back onto the car while the sequence moves
      // him.
      animationsRunning = true;
      // Start animations
      anims.animation.loop = false;
      ce.jumpStart?.Invoke();
      anims.animation.AnimationName = anims.jump;

      var ancT = anims.transform;

      // Positions.
      var driveHeight = ancT.position;
      // Jump height is 1.5 above the ride position. The return point idleHeight equals it for the
      // car drive and sits 1 below the ride position otherwise.
      var jumpHeight = driveHeight + new Vector3(0, 1.5f, 0);
      var idleHeight =
        drasatorCarSprites.driveAnimation ==
        DrasatorCarSpritesBinding.DriveAnimation.CAR
          ? jumpHeight
          : driveHeight + new Vector3(0, -1f, 0);
      var targetPosition = ce.drasatorTarget.position;
      // The apex is the midpoint of jump height and target, raised by 4; a jump at (0,1.5) and a
      // target at (10,1.5) give a peak of (5,5.5).
      var jumpPeak = (jumpHeight + targetPosition) / 2 + new Vector3(0, 4f, 0);

      // Rotation for Jump.
      ancT.rotation = Quaternion.identity;

      // Move drasator up
      foreach (var time in new CoroutineInterval(0.1f.seconds(), TimeScale.Unity)) {
        // The rider phases use scaled Unity time, while the walk and stop above use unscaled time.
        ancT.position = Vector3.Lerp(driveHeight, jumpHeight, time.value);
        yield return null;
      }
      // Snaps to the exact end point in case the last lerp step stopped short of 1.
      ancT.position = jumpHeight;
      // Wait for drasator to be in jump state
      foreach (var time in new CoroutineInterval(0.2f.seconds(), TimeScale.Unity))
        yield return null;

      // Move to target peak;
      foreach (var time in new CoroutineInterval(0.35f.seconds(), TimeScale.Unity)) {
        ancT.position = Vector3.Lerp(jumpHeight, jumpPeak, time.value);
        yield return null;
      }

      // Move to target
      foreach (var time in new CoroutineInterval(0.35f.seconds(), TimeScale.Unity)) {
        ancT.position = Vector3.Lerp(jumpPeak, targetPosition, time.value);
        yield return null;
      }

      // Idle animation
      anims.animation.AnimationName = anims.idle;

      // Wait a little
      foreach (var time in new CoroutineInterval(ce.delayBeforeAction.seconds(), TimeScale.Unity))
        yield return null;

      // Event animations
      var actionAnimation = eventAnimationName(ce.eventType, anims);

      // Waterspray.
      if (ce.eventType == DrasatorEvent.EventType.FIRE) {
        waterEmission.enabled = true;
        if (anims.waterSpraySound)
          anims.waterSpraySound.play();
      }
      
      // Switching
      anims.animation.timeScale = ce.actionTimeScale;
      // Setting the name starts the action clip; the sequence then waits until the Complete
      // handler records a clip with this name.
      anims.animation.AnimationName = actionAnimation;

      ce.actionStart?.Invoke();
      // The action callback fires 0.3 scaled seconds after the action clip starts.
      yield return new WaitForSeconds(0.3f);

      // Events
      ce.action?.Invoke();

      // Wait till it ends.
      while (lastCompletedAnimation?.Name != actionAnimation) yield return null;

      // Waterspray disable.
      if (ce.eventType == DrasatorEvent.EventType.FIRE) {
        waterEmission.enabled = false;
        if (anims.waterSpraySound) anims.waterSpraySound.stop();
      }

      // Revert the action time scale.
      anims.animation.timeScale = 1;
      
      // Raining Coins
      anims.animation.loop = true;
      // Coins burst from 1 unit above the target in their own coroutine, so the sequence carries
      // on while they spawn.
      car.StartCoroutine(spawnCoins(ce.drasatorTarget.position + new Vector3(0, 1, 0)));
      anims.animation.AnimationName = anims.idle;
      // Wait a little
      foreach (var time in new CoroutineInterval(ce.delayAfterAction.seconds(), TimeScale.Unity))
        yield return null;

      // Move drasator back and face left.
      anims.transform.localScale = new Vector3(-1, 1, 1);
      // An x scale of -1 mirrors the rider to face left for the run back; it resets to one once he
      // reaches idleHeight.
      anims.animation.AnimationName = anims.run;
      var drasatorStart = ancT.position;
      var drasatorTarget = idleHeight;
      foreach (var time in new CoroutineInterval(1.seconds(), TimeScale.Unity)) {
        ancT.position = Vector3.Lerp(drasatorStart, drasatorTarget, time.value);
        yield return null;
      }
      anims.transform.localScale = Vector3.one;

      // Drive animation
      anims.animation.AnimationName = driveAnimationName(
        drasatorCarSprites.driveAnimation, anims
      );

      // Move drasator to original position.
      foreach (var time in new CoroutineInterval(0.2f.seconds(), TimeScale.Unity)) {
        ancT.position = Vector3.Lerp(idleHeight, driveHeight, time.value);
        yield return null;
      }
      ancT.position = driveHeight;

      // We're done.
      ce.finishedEverything?.Invoke();

      // Undoes the start-of-sequence state: controls, screen shake, anchor pinning in
      // positionDrasator and the slow-motion flag.
      car.setControlsActive(true);
      ps.pauseShake = false;
      animationsRunning = false;
      timeScale.active = false;
      eventRunning = false;
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so 5 to 15 coins spawn, 0.05 s apart. Each
    /// gets a 2.5 impulse at 75 to 94 degrees, mostly upward, from slightly right to just past
    /// vertical.
    /// </summary>
    IEnumerator spawnCoins(Vector3 pos) {
      var coinsToSpawn = Random.Range(5, 16);
      for (var i = 0; i < coinsToSpawn; i++) {
        var coin = UnityEngine.Object.Instantiate(coinPrefab);
        coin.position = pos;
        var rads = Random.Range(75, 95) * Mathf.Deg2Rad;
        coin.AddForce(new Vector2(Mathf.Cos(rads), Mathf.Sin(rads)) * 2.5f, ForceMode2D.Impulse);
        yield return new WaitForSeconds(0.05f);
      }
    }

    /// <summary>
    /// Unknown types are logged and fall back to the punch clip.
    /// </summary>
    static string eventAnimationName(DrasatorEvent.EventType type, DrasatorAnimations anims) {
      switch (type) {
        case DrasatorEvent.EventType.PUNCH: return anims.punch;
        case DrasatorEvent.EventType.PUNCH_2: return anims.punch2;
        case DrasatorEvent.EventType.PUNCH_3: return anims.punch3;
        case DrasatorEvent.EventType.HEAL: return anims.heal;
        case DrasatorEvent.EventType.FIRE: return anims.extinguishFire;
        default:
          Log.error(new ArgumentOutOfRangeException(nameof(type), type, null));
          return anims.punch;
      }
    }

    /// <summary>
    /// Unknown drive types are logged and fall back to the car drive clip.
    /// </summary>
    static string driveAnimationName(DrasatorCarSpritesBinding.DriveAnimation type, DrasatorAnimations anims) {
      switch (type) {
        case DrasatorCarSpritesBinding.DriveAnimation.CAR: return anims.carDrive;
        case DrasatorCarSpritesBinding.DriveAnimation.MOTORCYCLE: return anims.motorcycleDrive;
        default:
          Log.error(new ArgumentOutOfRangeException(nameof(type), type, null));
          return anims.carDrive;
      }
    }

    /// <summary>
    /// Looks for DrasatorEvent on the target collider, then on its parent, and hides events already
    /// marked used.
    /// </summary>
    public Option<DrasatorEvent> getDrasatorEvent() =>
      F.opt(activeTarget).flatMap(col => {
        var drasatorEvent = col.GetComponent<DrasatorEvent>();
        if (!drasatorEvent)
          drasatorEvent = col.transform.parent
            .GetComponent<DrasatorEvent>();
        return F.opt(drasatorEvent);
      }).filter(ce => !ce.used);

    /// <summary>
    /// Refreshes the target first, so the slow-motion flag reflects the current target.
    /// </summary>
    bool everyFrame() {
      refreshColliders();
      positionDrasator();
      timeScale.active = getDrasatorEvent().isSome;
      return true;
    }

    /// <summary>
    /// Keeps the rider on the car's anchor except while a sequence moves him.
    /// </summary>
    void positionDrasator() {
      if (animationsRunning) return;
      // Set position and rotation.
      var drasator = anims.gameObject.transform;
      drasator.position = drasatorCarSprites.drasatorPosition.position;
      drasator.rotation = drasatorCarSprites.drasatorPosition.rotation;
    }


    /// <summary>
    /// A destroyed or disabled target loses every copy from the list. The current target stays
    /// while it is still listed. Otherwise the earliest-entered collider becomes the target, or
    /// none if the list is empty.
    /// </summary>
    void refreshColliders() {
      if (!activeTarget || !activeTarget.enabled) {
        while (activeColliders.Contains(activeTarget))
          activeColliders.Remove(activeTarget);
        hasTarget = false;
      }

      if (activeColliders.Contains(activeTarget)) return;

      activeTarget = null;
      hasTarget = false;
      if (activeColliders.Count > 0) {
        activeTarget = activeColliders.First();
        hasTarget = true;
      }
    }

    /// <summary>
    /// Only colliders on the Drasator_event layer count as event triggers.
    /// </summary>
    bool filter(Collider2D collider) => collider.gameObject.layer == SRLayers.Drasator_event;

    ParticleSystem.EmissionModule waterEmission;
  }
}
