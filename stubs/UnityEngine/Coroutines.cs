// Stand-in for the Unity engine (UnityEngine): coroutines and what they yield, run by the frame loop
// (Frames) as Unity runs them. A coroutine's first step runs inside StartCoroutine; then yield null waits
// for the next frame, WaitForSeconds for scaled time, WaitForFixedUpdate for the next fixed step,
// WaitForEndOfFrame for the end of the frame, an AsyncOperation until it is done, a Coroutine until it
// ends, and a yielded IEnumerator (a CustomYieldInstruction too) runs as a sub-coroutine. A coroutine
// stops when stopped, when it throws (logged), and when its owner is destroyed or made inactive.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class YieldInstruction { }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForFixedUpdate : YieldInstruction { }

  public sealed class WaitForEndOfFrame : YieldInstruction { }

  // Waits while keepWaiting is true, checked once a frame.
  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
  }

  // Waits for unscaled time; the end is set when the wait begins, so one instance can be yielded again.
  public class WaitForSecondsRealtime : CustomYieldInstruction {
    readonly float seconds;
    double until = -1;

    public WaitForSecondsRealtime(float time) { seconds = time; }

    public override bool keepWaiting {
      get {
        if (until < 0) until = Time.unscaledD + seconds;
        if (Time.unscaledD < until) return true;
        until = -1;
        return false;
      }
    }
  }

  // An operation that completes over a number of frames; progress rises each frame until it is done.
  public class AsyncOperation : YieldInstruction {
    readonly int frames;
    readonly Action onDone;
    int passed;

    internal AsyncOperation(int frames, Action onDone) {
      this.frames = Math.Max(frames, 1);
      this.onDone = onDone;
      Frames.operations.Add(this);
    }

    public bool isDone { get; private set; }
    public float progress => isDone ? 1f : Math.Min(0.9f, (float)passed / frames);

    // Called at the start of each frame; true once done.
    internal bool advance() {
      if (isDone) return true;
      if (++passed < frames) return false;
      onDone?.Invoke();
      isDone = true;
      return true;
    }
  }

  public sealed class Coroutine : YieldInstruction {
    internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Coroutine, Operation }

    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal Wait wait;
    internal int since;
    internal double until;
    internal Coroutine awaited;
    internal AsyncOperation operation;
    internal bool finished;
    internal List<Coroutine> waiters;

    internal Coroutine() { }
  }

  internal static class Scheduler {
    static readonly List<Coroutine> running = new List<Coroutine>();

    internal static Coroutine start(MonoBehaviour owner, IEnumerator routine) {
      var c = new Coroutine { owner = owner, routine = routine };
      c.stack.Push(routine);
      running.Add(c);
      step(c);
      return c;
    }

    // A stopped coroutine does not release those waiting for it (as in Unity).
    internal static void stop(Coroutine c) {
      if (c == null || c.finished) return;
      c.finished = true;
      running.Remove(c);
    }

    internal static void stop(MonoBehaviour owner, IEnumerator routine) {
      foreach (var c in running.ToArray())
        if (ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine)) stop(c);
    }

    internal static void stopAll(MonoBehaviour owner) {
      foreach (var c in running.ToArray())
        if (ReferenceEquals(c.owner, owner)) stop(c);
    }

    internal static void clear() {
      foreach (var c in running) c.finished = true;
      running.Clear();
    }

    // Resumes the coroutines whose wait ends at this point of the frame.
    internal static void resume(Coroutine.Wait point) {
      foreach (var c in running.ToArray()) {
        if (c.finished) continue;
        bool due;
        switch (c.wait) {
          case Coroutine.Wait.Fixed: due = point == Coroutine.Wait.Fixed; break;
          case Coroutine.Wait.EndOfFrame: due = point == Coroutine.Wait.EndOfFrame; break;
          case Coroutine.Wait.Frame: due = point == Coroutine.Wait.Frame && c.since < Time.frameCount; break;
          case Coroutine.Wait.Seconds:
            due = point == Coroutine.Wait.Frame && c.since < Time.frameCount && Time.nowD >= c.until;
            break;
          case Coroutine.Wait.Operation:
            due = point == Coroutine.Wait.Frame && c.since < Time.frameCount && c.operation.isDone;
            break;
          default: due = false; break;
        }
        if (due) step(c);
      }
    }

    // Runs the coroutine until it yields something to wait for, or ends.
    static void step(Coroutine c) {
      while (!c.finished) {
        var e = c.stack.Peek();
        bool more;
        try {
          more = e.MoveNext();
        } catch (Exception ex) {
          Debug.LogError(ex);
          stop(c);
          return;
        }
        if (c.finished) return;
        if (!more) {
          c.stack.Pop();
          if (c.stack.Count == 0) {
            finish(c);
            return;
          }
          continue;
        }
        c.since = Time.frameCount;
        switch (e.Current) {
          case null: c.wait = Coroutine.Wait.Frame; return;
          case WaitForSeconds w:
            c.wait = Coroutine.Wait.Seconds;
            c.until = Time.nowD + w.seconds;
            return;
          case WaitForFixedUpdate _: c.wait = Coroutine.Wait.Fixed; return;
          case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; return;
          case Coroutine other:
            if (other.finished) continue;
            c.wait = Coroutine.Wait.Coroutine;
            c.awaited = other;
            (other.waiters ??= new List<Coroutine>()).Add(c);
            return;
          case AsyncOperation op:
            c.wait = Coroutine.Wait.Operation;
            c.operation = op;
            return;
          case IEnumerator nested: c.stack.Push(nested); continue;
          default: c.wait = Coroutine.Wait.Frame; return;
        }
      }
    }

    // Those waiting for a coroutine go on as soon as it ends, in the same frame.
    static void finish(Coroutine c) {
      c.finished = true;
      running.Remove(c);
      if (c.waiters == null) return;
      foreach (var w in c.waiters)
        if (!w.finished && w.wait == Coroutine.Wait.Coroutine && ReferenceEquals(w.awaited, c)) {
          w.awaited = null;
          step(w);
        }
    }
  }
}
