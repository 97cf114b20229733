/*
 * Animates a shared RxRef<int> toward a target one unit at a time, spreading the steps evenly over
 * the given duration, and raises ping on each step and done once the target is reached.
 */
using System;
using com.beltelor.TLPLib.Reactive;
using TypeSafe;
using UnityEngine;

namespace Assets.Code.Currency {
  public class TimerData {
    public event Action ping;
    public event Action done;
    
    readonly int target;
    readonly float rate;
    readonly RxRef<int> currentValue;
    float delta;

    public TimerData(RxRef<int> currentValue, int target, float timerDuration = 2) {
      this.currentValue = currentValue;
      this.target = target;
      delta = 0;
      // Seconds per step, so a value of 10 with a target of 0 and duration 2 gives 0.2 s per unit;
      // when they start equal, update returns at its first check and never uses this.
      rate = timerDuration / Mathf.Abs(currentValue.value - target);
    }

    /// <summary>
    /// Call once per frame; it returns true, raising done again, on every call made while the value
    /// equals target.
    /// </summary>
    public bool update() {
      if (currentValue.value == target) {
        done?.Invoke();
        return true;
      }
      
      delta += Time.deltaTime;
      // Several steps can run in one frame when deltaTime exceeds rate, and leftover time carries
      // into the next call.
      while (delta > rate && currentValue.value != target) {
        ping?.Invoke();
        currentValue.value += 1 * Math.Sign(target - currentValue.value);
        delta -= rate;
      }

      return false;
    }
  }
}
