// Replacement of the maker's utility library (com.beltelor.TLPLib): a factor on the engine's
// Time.timeScale while it is active; active multipliers combine by multiplying.
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  public class TimeScaleMultiplier {
    static readonly List<TimeScaleMultiplier> activeOnes = new List<TimeScaleMultiplier>();

    public readonly float multiplier;
    bool _active;

    TimeScaleMultiplier(float multiplier, bool active) {
      this.multiplier = multiplier;
      this.active = active;
    }

    public static TimeScaleMultiplier a(float multiplier, bool active) => new TimeScaleMultiplier(multiplier, active);
    public static TimeScaleMultiplier create(float multiplier, bool active) => a(multiplier, active);

    public bool active {
      get => _active;
      set {
        if (_active == value) return;
        _active = value;
        if (value) activeOnes.Add(this); else activeOnes.Remove(this);
        var scale = 1f;
        foreach (var m in activeOnes) scale *= m.multiplier;
        Time.timeScale = scale;
      }
    }
  }
}
