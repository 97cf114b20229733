// Replacement of the maker's utility library (com.beltelor.TLPLib): work spread over the engine's
// frames. Everything here runs as a coroutine, on the given behaviour or on a hidden host object,
// and follows the engine stand-in's frame loop (UnityEngine.Frames).
using System;
using System.Collections;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  public enum TimeScale : byte {
    /// <summary>The engine's scaled time.</summary>
    Unity,
    /// <summary>The engine's time, unaffected by time scale.</summary>
    UnityUnscaled,
    /// <summary>Real time since startup.</summary>
    Real,
    /// <summary>Scaled time, counted in Update.</summary>
    Update,
    /// <summary>Time that runs on while the game is paused (time scale 0).</summary>
    NoPause
  }

  /// <summary>A coroutine started through ASync; stop ends it.</summary>
  public class Coroutine {
    readonly MonoBehaviour host;
    readonly UnityEngine.Coroutine coroutine;

    public Coroutine(MonoBehaviour host, IEnumerator enumerator) {
      this.host = host;
      coroutine = host.StartCoroutine(enumerator);
    }

    public void stop() {
      if (host && coroutine != null) host.StopCoroutine(coroutine);
    }
  }

  public static class ASync {
    class ASyncHost : MonoBehaviour {
      public readonly Subject<bool> onPause = new Subject<bool>();
      public readonly Subject<Unit> onQuit = new Subject<Unit>();
      void OnApplicationPause(bool paused) => onPause.push(paused);
      void OnApplicationQuit() => onQuit.push(F.unit);
    }

    static ASyncHost _host;
    static ASyncHost host {
      get {
        if (!_host) {
          var go = new GameObject("ASync");
          UnityEngine.Object.DontDestroyOnLoad(go);
          _host = go.AddComponent<ASyncHost>();
        }
        return _host;
      }
    }

    public static Reactive.IObservable<bool> onAppPause => host.onPause;
    public static Reactive.IObservable<Unit> onAppQuit => host.onQuit;

    internal static float now(TimeScale timeScale) {
      switch (timeScale) {
        case TimeScale.Unity:
        case TimeScale.Update: return Time.time;
        case TimeScale.Real: return Time.realtimeSinceStartup;
        default: return Time.unscaledTime;
      }
    }

    public static Coroutine StartCoroutine(IEnumerator enumerator) => new Coroutine(host, enumerator);

    static Coroutine start(MonoBehaviour behaviour, IEnumerator enumerator) =>
      new Coroutine(behaviour ? behaviour : host, enumerator);

    public static Coroutine WithDelay(
      float seconds, Action action, MonoBehaviour monoBehaviourToAttachTo = null, TimeScale timeScale = TimeScale.Unity
    ) => start(monoBehaviourToAttachTo, withDelay(seconds, action, timeScale));

    public static Coroutine WithDelay(
      Duration duration, Action action, MonoBehaviour monoBehaviourToAttachTo = null, TimeScale timeScale = TimeScale.Unity
    ) => WithDelay(duration.seconds, action, monoBehaviourToAttachTo, timeScale);

    static IEnumerator withDelay(float seconds, Action action, TimeScale timeScale) {
      var end = now(timeScale) + seconds;
      while (now(timeScale) < end) yield return null;
      action();
    }

    public static Coroutine NextFrame(Action action) => start(null, nextFrame(action));

    static IEnumerator nextFrame(Action action) {
      yield return null;
      action();
    }

    /// <summary>Calls f every frame, from the next one on, until it returns false.</summary>
    public static Coroutine EveryFrame(Fn<bool> f) => EveryFrame((MonoBehaviour) null, f);
    public static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) => start(behaviour, everyFrame(f));

    static IEnumerator everyFrame(Fn<bool> f) {
      do yield return null; while (f());
    }

    /// <summary>Calls f every so many seconds until it returns false.</summary>
    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f) => EveryXSeconds(seconds, (MonoBehaviour) null, f);
    /// <summary>Ends when the game object is destroyed.</summary>
    public static Coroutine EveryXSeconds(float seconds, GameObject go, Fn<bool> f) =>
      EveryXSeconds(seconds, () => go && f());
    public static Coroutine EveryXSeconds(float seconds, MonoBehaviour behaviour, Fn<bool> f) =>
      start(behaviour, everyXSeconds(seconds, f));

    static IEnumerator everyXSeconds(float seconds, Fn<bool> f) {
      do yield return new WaitForSeconds(seconds); while (f());
    }

    /// <summary>
    /// Runs the action on the thread of the frame loop: now if this is that thread (and runNow is
    /// asked), else at the start of the next frame.
    /// </summary>
    public static void OnMainThread(Action action, bool runNowIfOnMainThread = true) {
      if (runNowIfOnMainThread && Frames.onLoopThread) action();
      else Frames.onMainThread(action);
    }

    /// <summary>Completes when the request is done: the WWW, or its error.</summary>
    public static Future<Either<WWWError, WWW>> wwwFuture(WWW www) =>
      Future<Either<WWWError, WWW>>.async(p => StartCoroutine(waitFor(www, p)));

    static IEnumerator waitFor(WWW www, Promise<Either<WWWError, WWW>> promise) {
      yield return www;
      promise.complete(
        string.IsNullOrEmpty(www.error)
          ? Either<WWWError, WWW>.Right(www)
          : Either<WWWError, WWW>.Left(new WWWError(www))
      );
    }
  }
}
