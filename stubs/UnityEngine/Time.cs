// Stand-in for the Unity engine (UnityEngine): Time and AudioSettings.dspTime. The clock is not the
// wall clock: it advances by a fixed 1/60 s with each frame that Frames runs (scaled by timeScale for
// time/deltaTime), so runs are repeatable. Inside FixedUpdate, time and deltaTime are the fixed-step
// ones, as in Unity. realtimeSinceStartup and dspTime follow the unscaled frame clock.
using System;

namespace UnityEngine {
  public static class Time {
    internal static readonly double frameStep = 1f / 60f;
    const float defaultFixedStep = 1f / 60f;

    internal static double timeD, unscaledD, fixedD;
    internal static bool inFixed;
    static int frames;
    static float delta, unscaledDelta, scale = 1f, fixedStep = defaultFixedStep;

    // Scaled time now: the fixed-step clock inside FixedUpdate, else the frame clock.
    internal static double nowD => inFixed ? fixedD : timeD;

    public static float time => (float)nowD;
    public static float deltaTime => inFixed ? fixedStep : delta;
    public static float unscaledTime => (float)unscaledD;
    public static float unscaledDeltaTime => unscaledDelta;
    public static float realtimeSinceStartup => (float)unscaledD;
    public static int frameCount => frames;

    public static float fixedDeltaTime {
      get => fixedStep;
      set => fixedStep = Math.Max(value, 0.0001f);
    }

    public static float timeScale {
      get => scale;
      set => scale = Math.Max(value, 0f);
    }

    internal static void advance() {
      frames++;
      unscaledDelta = (float)frameStep;
      unscaledD += frameStep;
      var scaled = frameStep * scale;
      delta = (float)scaled;
      timeD += scaled;
    }

    internal static void reset() {
      timeD = unscaledD = fixedD = 0;
      inFixed = false;
      frames = 0;
      delta = unscaledDelta = 0;
      scale = 1f;
      fixedStep = defaultFixedStep;
    }
  }

  public static class AudioSettings {
    public static double dspTime => Time.unscaledD;
  }
}
