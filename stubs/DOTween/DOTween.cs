// Stand-in for the DOTween tween engine (DG.Tweening), run by the engine stand-in's frame loop: tweens
// advance once a frame after Update, from the frame after they are made, by Time.deltaTime (by
// Time.unscaledDeltaTime after SetUpdate(true)). A tween waits its delay, takes its start value from
// the target when it starts (unless From or ChangeStartValue gave one), moves linearly (the ease is
// kept but not applied) and, when its duration has passed, sets its end value, fires OnComplete and,
// unless SetAutoKill(false), is killed. From swaps: the target jumps to the given value at once and
// goes back to where it was. Loops: the count given (-1: for ever), Yoyo going back every other time.
// A sequence plays its parts on its own clock: Append after the parts before, Insert at a position,
// AppendInterval adds time, AppendCallback calls at its position; a tween in a sequence is played by
// the sequence only. Kill stops a tween where it is (or completes it first when asked); a tween whose
// target object is destroyed is killed. Frames.reset drops all tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core {
  public delegate T DOGetter<out T>();
  public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening {
  public delegate void TweenCallback();

  // DOTween's names and values for the eases the game uses.
  public enum Ease { Linear = 1, InSine = 2, OutQuad = 6, InCubic = 8, OutCubic = 9, InQuint = 14, InOutElastic = 25, OutBounce = 30 }

  public enum LoopType { Restart = 0, Yoyo = 1 }

  public enum PathType { Linear = 0, CatmullRom = 1 }

  public enum PathMode { Ignore = 0, Full3D = 1, TopDown2D = 2, Sidescroller2D = 3 }

  public abstract class Tween {
    const double epsilon = 1e-5;

    internal object target;
    internal float duration, delay;
    internal int loops = 1;
    internal LoopType loopType;
    internal Ease ease = Ease.OutQuad;
    internal bool autoKill = true, independentUpdate;
    internal TweenCallback onComplete;
    internal Sequence sequence;
    internal readonly int bornFrame = Time.frameCount;
    // active: not killed; playing: not paused; started: the start values are taken.
    internal bool active = true, playing = true, backwards, started, complete;
    // Time spent in the delay, and the position after it (0 to the loops' full duration).
    internal double delayElapsed, elapsed;

    internal double fullDuration => loops < 0 ? double.PositiveInfinity : (double)duration * Math.Max(loops, 1);
    internal double totalDuration => delay + fullDuration;

    // Takes the start values, once, when the tween first moves.
    internal abstract void startup();

    // Sets the target to where the tween is at this time of one loop (0 to duration).
    internal abstract void render(double loopTime, bool callbacks);

    // One frame of a tween that is not in a sequence.
    internal void advance(double dt) {
      if (!active || !playing) return;
      if (target is UnityEngine.Object o && !o) {
        kill();
        return;
      }
      if (backwards) {
        seek(elapsed - dt, false);
        if (elapsed <= 0) playing = false;
        return;
      }
      if (delayElapsed < delay) {
        delayElapsed += dt;
        if (delayElapsed < delay - epsilon) return;
        dt = delayElapsed - delay;
        delayElapsed = delay;
      }
      seek(elapsed + dt, true);
      if (complete) {
        playing = false;
        if (autoKill) kill();
      }
    }

    // Goes to a position (time after the delay), firing OnComplete when it reaches the end.
    internal void seek(double position, bool callbacks) {
      if (!started) {
        started = true;
        startup();
      }
      var full = fullDuration;
      elapsed = Math.Max(0, Math.Min(position, full));
      var done = elapsed >= full - epsilon;
      render(loopTime(done ? full : elapsed), callbacks);
      if (done && !complete) {
        complete = true;
        if (callbacks) DOTween.call(onComplete);
      } else if (!done) {
        complete = false;
      }
    }

    double loopTime(double position) {
      if (duration <= 0) return 0;
      var loop = (int)Math.Floor(position / duration);
      var t = position - loop * (double)duration;
      if (loop > 0 && t < epsilon && position >= fullDuration - epsilon) {
        loop--;
        t = duration;
      }
      return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t;
    }

    // Back to the start (the target too, once started).
    internal virtual void rewind() {
      if (started) render(loopTime(0), false);
      elapsed = 0;
      complete = false;
    }

    internal void kill() {
      active = false;
      playing = false;
      DOTween.tweens.Remove(this);
    }

    // Tweens in a sequence are played by the sequence only.
    internal bool controllable => active && sequence == null;
  }

  public abstract class Tweener : Tween {
    public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);

    internal abstract void makeFrom();
  }

  // A tween of one value between a start and an end, through a getter and a setter.
  internal sealed class TweenerCore<T> : Tweener {
    readonly DOGetter<T> getter;
    readonly DOSetter<T> setter;
    readonly Func<T, T, float, T> lerp;
    readonly Action onStartup;
    T start, end;
    bool hasStart;

    internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
                         Func<T, T, float, T> lerp, Action onStartup = null) {
      this.target = target;
      this.getter = getter;
      this.setter = setter;
      this.end = end;
      this.duration = duration;
      this.lerp = lerp;
      this.onStartup = onStartup;
    }

    internal override void startup() {
      if (!hasStart) {
        start = getter();
        hasStart = true;
      }
      onStartup?.Invoke();
    }

    internal override void render(double loopTime, bool callbacks) =>
      setter(lerp(start, end, duration <= 0 ? 1f : (float)(loopTime / duration)));

    internal override void makeFrom() {
      var current = getter();
      start = end;
      end = current;
      hasStart = true;
      setter(start);
    }

    public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1) {
      start = (T)newStartValue;
      hasStart = true;
      if (newDuration > 0) duration = newDuration;
      if (started) rewind();
      return this;
    }
  }

  public sealed class Sequence : Tween {
    // A tween or a callback at a position of the sequence.
    sealed class Part {
      internal double at;
      internal Tween tween;
      internal TweenCallback callback;
    }

    readonly List<Part> parts = new List<Part>();
    // The loop time rendered last (-1: none yet, so that callbacks at 0 fire).
    double lastTime = -1;

    internal Sequence() { }

    internal void add(double at, Tween t) {
      if (t == null || !t.controllable || t.started) {
        Debug.LogError("DOTween: only a new tween that is in no sequence can be added to a sequence.");
        return;
      }
      DOTween.tweens.Remove(t);
      t.sequence = this;
      t.playing = false;
      parts.Add(new Part { at = at, tween = t });
      duration = Math.Max(duration, (float)(at + t.totalDuration));
    }

    internal void add(double at, TweenCallback callback) => parts.Add(new Part { at = at, callback = callback });

    internal override void startup() { }

    internal override void render(double loopTime, bool callbacks) {
      var forward = loopTime >= lastTime;
      for (var n = 0; n < parts.Count; n++) {
        var p = parts[forward ? n : parts.Count - 1 - n];
        if (p.tween == null) {
          if (callbacks && forward && p.at > lastTime && p.at <= loopTime) DOTween.call(p.callback);
          continue;
        }
        var position = loopTime - p.at - p.tween.delay;
        if (position >= 0) p.tween.seek(position, callbacks && forward);
        else if (p.tween.started) p.tween.seek(0, false);
      }
      lastTime = loopTime;
    }

    internal override void rewind() {
      for (var n = parts.Count - 1; n >= 0; n--) parts[n].tween?.rewind();
      base.rewind();
      lastTime = -1;
    }
  }

  public static class DOTween {
    // The tweens that the frame loop plays: those not in a sequence, until killed.
    internal static readonly List<Tween> tweens = new List<Tween>();

    static DOTween() {
      Frames.afterUpdate += update;
      Frames.resetting += () => {
        foreach (var t in tweens.ToArray()) t.kill();
        tweens.Clear();
      };
    }

    static void update() {
      foreach (var t in tweens.ToArray()) {
        if (t.bornFrame >= Time.frameCount) continue;
        try {
          t.advance(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
        } catch (Exception e) {
          Debug.LogError(e);
          t.kill();
        }
      }
    }

    internal static T add<T>(T t) where T : Tween {
      tweens.Add(t);
      return t;
    }

    internal static void call(TweenCallback callback) {
      if (callback == null) return;
      try {
        callback();
      } catch (Exception e) {
        Debug.LogError(e);
      }
    }

    public static Sequence Sequence() => add(new Sequence());

    public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
      add(new TweenerCore<Vector3>(null, getter, setter, endValue, duration, Vector3.Lerp));

    // Kills the tweens (not in a sequence) of that target; with complete, completes them first.
    public static int Kill(object targetOrId, bool complete = false) {
      var killed = 0;
      foreach (var t in tweens.ToArray()) {
        if (!Equals(t.target, targetOrId)) continue;
        if (complete && t.active && !t.complete && !double.IsInfinity(t.fullDuration)) {
          t.delayElapsed = t.delay;
          t.seek(t.fullDuration, true);
        }
        t.kill();
        killed++;
      }
      return killed;
    }
  }

  public static class TweenSettingsExtensions {
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      t.onComplete = action;
      return t;
    }

    public static T SetEase<T>(this T t, Ease ease) where T : Tween {
      t.ease = ease;
      return t;
    }

    public static T From<T>(this T t) where T : Tweener {
      t.makeFrom();
      return t;
    }

    public static T SetDelay<T>(this T t, float delay) where T : Tween {
      t.delay = delay;
      return t;
    }

    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
      t.independentUpdate = isIndependentUpdate;
      return t;
    }

    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween {
      t.autoKill = autoKillOnCompletion;
      return t;
    }

    public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
      t.loops = loops == 0 ? 1 : loops;
      t.loopType = loopType;
      return t;
    }

    public static Sequence Append(this Sequence s, Tween t) {
      s.add(s.duration, t);
      return s;
    }

    public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
      s.add(atPosition, t);
      return s;
    }

    public static Sequence AppendInterval(this Sequence s, float interval) {
      s.duration += interval;
      return s;
    }

    public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
      s.add(s.duration, callback);
      return s;
    }
  }

  public static class TweenExtensions {
    public static T Play<T>(this T t) where T : Tween {
      if (t.controllable && !(t.complete && !t.backwards)) t.playing = true;
      return t;
    }

    public static T Pause<T>(this T t) where T : Tween {
      if (t.controllable) t.playing = false;
      return t;
    }

    public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) {
      if (!t.controllable) return;
      if (changeDelayTo >= 0) t.delay = changeDelayTo;
      t.rewind();
      t.delayElapsed = includeDelay ? 0 : t.delay;
      t.backwards = false;
      t.playing = true;
    }

    public static void PlayBackwards(this Tween t) {
      if (!t.controllable) return;
      t.backwards = true;
      t.complete = false;
      t.playing = t.elapsed > 0;
    }
  }

  public static class ShortcutExtensions {
    static Vector3 lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    static float lerp(float a, float b, float t) => a + (b - a) * t;

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
      DOTween.add(new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, lerp));

    public static Tweener DOScale(this Transform target, float endValue, float duration) =>
      DOScale(target, Vector3.one * endValue, duration);

    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
      DOTween.add(new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, lerp));

    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
      DOTween.add(new TweenerCore<Vector3>(
        target, () => target.localPosition, v => target.localPosition = v, endValue, duration, lerp));

    public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
      DOTween.add(new TweenerCore<float>(target, () => target.localPosition.x, x => {
        var p = target.localPosition;
        p.x = x;
        target.localPosition = p;
      }, endValue, duration, lerp));

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
      DOTween.add(new TweenerCore<float>(target, () => target.localPosition.y, y => {
        var p = target.localPosition;
        p.y = y;
        target.localPosition = p;
      }, endValue, duration, lerp));

    // Along the straight lines from where the target is when the tween starts through the points.
    public static Tweener DOPath(
      this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
      PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null
    ) {
      var points = new Vector3[path.Length + 1];
      Array.Copy(path, 0, points, 1, path.Length);
      return DOTween.add(new TweenerCore<float>(
        target, () => 0f, p => target.position = pointAlong(points, p), 1f, duration, lerp,
        () => points[0] = target.position));
    }

    static Vector3 pointAlong(Vector3[] points, float fraction) {
      var total = 0f;
      for (var i = 1; i < points.Length; i++) total += (points[i] - points[i - 1]).magnitude;
      var left = fraction * total;
      for (var i = 1; i < points.Length; i++) {
        var length = (points[i] - points[i - 1]).magnitude;
        if (left <= length && length > 0) return lerp(points[i - 1], points[i], left / length);
        left -= length;
      }
      return points[points.Length - 1];
    }

    // Restarts the tweens whose target is this component.
    public static int DORestart(this Component target, bool includeDelay = true) {
      var restarted = 0;
      foreach (var t in DOTween.tweens.ToArray()) {
        if (!ReferenceEquals(t.target, target)) continue;
        t.Restart(includeDelay);
        restarted++;
      }
      return restarted;
    }
  }

  public static class ShortcutExtensions46 {
    // Fades the alpha only; the tween's values are colours whose other channels are not used.
    public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
      DOTween.add(new TweenerCore<Color>(target, () => target.color, c => {
        var current = target.color;
        current.a = c.a;
        target.color = current;
      }, new Color(0, 0, 0, endValue), duration, (a, b, t) => new Color(0, 0, 0, a.a + (b.a - a.a) * t)));

    public static Tweener DOFade(this Image target, float endValue, float duration) =>
      DOFade((Graphic)target, endValue, duration);
  }

  // DOTween Pro's base of animation components: they control their tween.
  public abstract class ABSAnimationComponent : MonoBehaviour {
    [NonSerialized] public Tween tween;

    public virtual void DOPlay() => tween?.Play();
    public virtual void DOPlayBackwards() => tween?.PlayBackwards();
    public virtual void DORestart(bool fromHere = false) => tween?.Restart();
    public virtual void DOPause() => tween?.Pause();
  }

  // DOTween Pro's animation component. What it animates and how is prefab data, which is not here:
  // its tween only takes duration seconds. The tween is made in Awake (or by CreateTween, which
  // replaces it), paused and not killed on completion, so that the calls below can play it again.
  public class DOTweenAnimation : ABSAnimationComponent {
    public float duration = 1f;

    void Awake() => CreateTween();

    public void CreateTween() {
      if (tween != null && tween.controllable) tween.kill();
      var t = new TweenerCore<float>(this, () => 0f, _ => { }, 1f, duration, (a, b, s) => a + (b - a) * s);
      t.autoKill = false;
      t.playing = false;
      tween = DOTween.add(t);
    }

    public override void DOPlay() {
      if (tween == null) CreateTween();
      base.DOPlay();
    }

    public override void DOPlayBackwards() {
      if (tween == null) CreateTween();
      base.DOPlayBackwards();
    }

    public override void DORestart(bool fromHere = false) {
      if (tween == null) CreateTween();
      base.DORestart(fromHere);
    }
  }

  // DOTween Pro's path component; the game moves along paths with DOPath, so it holds no tween.
  public class DOTweenPath : ABSAnimationComponent { }
}
