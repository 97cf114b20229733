/*
 * Counts a finished-level screen's time and score readouts up from zero, one unit at a time, over
 * a fixed duration. `init` binds two reactive counters to the texts, so every change to a counter
 * rewrites its label. `refreshTimers` resets both counters and queues one linear tween per
 * counter. `Update` advances the queued tweens each frame and drops the ones that have finished.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
public abstract class LevelFinishedScreen : LevelFinishedScreenBase, IMB_Update {
  [SerializeField] protected Text timeText = null, coinsText = null;

  [SerializeField] private DOTweenAnimation[] stars;
  [SerializeField] private ParticleSystem[] starsParticles;
  [SerializeField] private Text[] textsToModify;
  [SerializeField] private Image winImage;
  [SerializeField] private Image loseImage;

  /// <summary>
  /// Each assignment to these counters updates its label through the subscriptions made in `init`.
  /// </summary>
  private readonly RxRef<int> timeCurrent = new RxRef<int>(0);
  private readonly RxRef<int> scoreCurrent = new RxRef<int>(0);
  /// <summary>
  /// Tweens still running; `Update` advances them each frame. The list is created in `init`, which
  /// must run before `Update`.
  /// </summary>
  protected List<LinearTweenData> numbers;

  protected override void init() {
    base.init();
    numbers = new List<LinearTweenData>();
    timeCurrent.subscribe(v => timeText.text = string.Format("{0} s", v));
    scoreCurrent.subscribe(v => coinsText.text = v.ToString());
  }

  protected void refreshTimers(LevelCompletedData data, int score) {
    numbers.Clear();
    // Reset before building the tweens, because each tween works out its step rate from the
    // counter's value at construction.
    timeCurrent.value = scoreCurrent.value = 0;
    numbers.Add(new LinearTweenData(timeCurrent, Mathf.FloorToInt(data.time), null));
    numbers.Add(new LinearTweenData(scoreCurrent, score, null));
  }

  /// <summary>
  /// Moves an integer counter toward a target by unit steps, spreading them evenly over the
  /// duration.
  /// </summary>
  protected class LinearTweenData {
    public readonly Duration duration;
    private readonly int target;
    private readonly float rate;
    private readonly RxRef<int> currentValue;
    private readonly Option<Action> done;

    private float delta;

    public LinearTweenData(RxRef<int> currentValue, int target, Duration duration, Action done = null) {
      this.currentValue = currentValue;
      this.target = target;
      this.done = F.opt(done);
      this.duration = duration;
      delta = 0;
      // Seconds per unit step. For example, with a 2-second duration and a count from 0 to 40, the
      // rate is 0.05 s.
      this.rate = duration.seconds / Mathf.Abs(currentValue.value - target);
    }

    public LinearTweenData(RxRef<int> currentValue, int target, Action done = null) : this(currentValue, target, 2.seconds(), done) {}

    /// <summary>
    /// Returns true once the counter sits at the target, running the callback on that call. The
    /// frame that reaches the target still returns false, so completion is reported one frame
    /// later.
    /// </summary>
    public bool update() {
      if (currentValue.value == target) {
        foreach (var d in done) d();
        return true;
      }
      delta += Time.deltaTime;
      // Leftover time carries over between frames. At a rate of 0.05, a 0.12 s frame makes two
      // steps and keeps 0.02.
      while (delta > rate && currentValue.value != target) {
        currentValue.value += 1 * Math.Sign(target - currentValue.value);
        delta -= rate;
      }
      return false;
    }
  }
  
  public virtual void Update() {
    // Removes every tween whose `update` reports it is done.
    if (numbers.nonEmpty()) numbers.RemoveAll(tween => tween.update());
  }
}
}
