// Stand-in only: Frames is not part of Unity. It is the engine's frame loop, run one frame at a time by
// a test or a start program. One frame: the clock advances by 1/60 s; actions queued with onMainThread
// run, async operations advance (scene loads among them); FixedUpdate and WaitForFixedUpdate coroutines
// for each fixed step due (one per frame by default); Start for behaviours that have not started;
// Update, then the tweens of the DOTween stand-in; coroutines waiting for the next frame, for seconds or
// for an operation; LateUpdate; end-of-frame coroutines; then the destruction of what Destroy asked for.
// While a web request (WWW) is in flight, a frame waits up to 1/60 s of real time for it, so that a
// reply can arrive within a test's frame budget.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine {
  public static class Frames {
    static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
    static readonly SemaphoreSlim queued = new SemaphoreSlim(0);
    internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
    // Web requests in flight, and the generation of the loop (a reset starts a new one).
    internal static int pendingIO, generation;
    internal static bool inFrame;
    // The thread that runs the frames (0 until the first frame after a reset).
    static int loopThread;
    internal static bool onLoopThread => loopThread == 0 || loopThread == Environment.CurrentManagedThreadId;

    // Plug-in stand-ins in this assembly (DOTween) hook in here: afterUpdate runs each frame after the
    // Update messages, resetting at the end of reset().
    internal static event Action afterUpdate, resetting;

    // True once Application.Quit was called: run and runUntil then run no more frames.
    public static bool quitRequested { get; internal set; }

    public static void run(int count = 1) {
      for (var i = 0; i < count && !quitRequested; i++) frame();
    }

    // Runs frames until done() is true, at most maxFrames; answers whether done() became true.
    public static bool runUntil(Func<bool> done, int maxFrames) {
      for (var i = 0; i < maxFrames && !quitRequested; i++) {
        if (done()) return true;
        frame();
      }
      return done();
    }

    // Queues an action to run on the loop's thread at the start of the next frame. Thread-safe.
    public static void onMainThread(Action action) {
      queue.Enqueue(action);
      queued.Release();
    }

    // Destroys every object (with OnDisable/OnDestroy), drops coroutines, queued actions and
    // operations, and resets Time, Input, what Application recorded, the scenes (back to one empty
    // scene), Physics2D's gravity and the plug-in stand-ins' state; for use between tests.
    public static void reset() {
      if (inFrame) throw new InvalidOperationException("Frames.reset inside a frame");
      for (var round = 0; round < 10 && Object.live.Count > 0; round++) {
        foreach (var root in Transform.roots.ToArray()) Object.destroyNow(root.go);
        foreach (var o in Object.live.Values.ToArray()) {
          if (o is Component c && c.go is not null) continue;
          if (o is ScriptableObject) Object.destroyNow(o);
          else o.kill();
        }
      }
      Object.live.Clear();
      Object.pendingDestroy.Clear();
      MonoBehaviour.all.Clear();
      Transform.roots.Clear();
      Scheduler.clear();
      while (queue.TryDequeue(out _)) { }
      while (queued.Wait(0)) { }
      operations.Clear();
      generation++;
      pendingIO = 0;
      Time.reset();
      Input.reset();
      Application.reset();
      SceneManagement.SceneManager.reset();
      Physics2D.reset();
      quitRequested = false;
      loopThread = 0;
      resetting?.Invoke();
    }

    static void frame() {
      if (inFrame) throw new InvalidOperationException("Frames.run inside a frame");
      inFrame = true;
      loopThread = Environment.CurrentManagedThreadId;
      try {
        Time.advance();
        if (Volatile.Read(ref pendingIO) > 0 && queue.IsEmpty) queued.Wait(TimeSpan.FromSeconds(Time.frameStep));
        while (queued.Wait(0)) { }
        for (var n = queue.Count; n > 0 && queue.TryDequeue(out var action); n--) {
          try {
            action();
          } catch (Exception e) {
            Debug.LogError(e);
          }
        }
        foreach (var op in operations.ToArray()) if (op.advance()) operations.Remove(op);

        while (Time.fixedD + Time.fixedDeltaTime <= Time.timeD + 1e-9) {
          Time.fixedD += Time.fixedDeltaTime;
          Time.inFixed = true;
          try {
            send("FixedUpdate");
            Scheduler.resume(Coroutine.Wait.Fixed);
          } finally {
            Time.inFixed = false;
          }
        }
        send("Update");
        afterUpdate?.Invoke();
        Scheduler.resume(Coroutine.Wait.Frame);
        send("LateUpdate");
        Scheduler.resume(Coroutine.Wait.EndOfFrame);
        Object.processDestroys();
      } finally {
        inFrame = false;
      }
    }

    // Start to the behaviours that are enabled and active and have not started, then the message to
    // all those that have.
    static void send(string message) {
      var behaviours = MonoBehaviour.all.Values.ToArray();
      foreach (var mb in behaviours) {
        if (!mb.isLive || mb.started || mb.destroyed) continue;
        mb.started = true;
        Messages.send(mb, "Start");
      }
      foreach (var mb in behaviours)
        if (mb.isLive && mb.started && !mb.destroyed) Messages.send(mb, message);
    }
  }
}
