// Replacement of the maker's utility library (com.beltelor.TLPLib): a value that arrives later.
// A future completes once, through its promise; the callbacks run when it completes, or at once
// if it already has.
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Concurrent {
  public interface Promise<in A> {
    /// <summary>Throws if the future is already completed.</summary>
    void complete(A value);
    /// <summary>Returns false, and changes nothing, if the future is already completed.</summary>
    bool tryComplete(A value);
  }

  public sealed class Future<A> {
    sealed class FuturePromise : Promise<A> {
      readonly Future<A> future;
      public FuturePromise(Future<A> future) { this.future = future; }

      public void complete(A value) {
        if (!tryComplete(value)) throw new InvalidOperationException($"Trying to complete {future} with {value}");
      }

      public bool tryComplete(A value) {
        if (future.value.isSome) return false;
        future.value = F.some(value);
        var listeners = future.listeners;
        future.listeners = null;
        foreach (var listener in listeners) listener(value);
        return true;
      }
    }

    List<Act<A>> listeners = new List<Act<A>>();

    public Option<A> value { get; private set; }
    public bool isCompleted => value.isSome;

    Future() { }

    public static Future<A> successful(A value) => new Future<A> { value = F.some(value), listeners = null };
    /// <summary>A future that never completes.</summary>
    public static Future<A> unfulfilled => new Future<A>();

    public static Future<A> async(out Promise<A> promise) {
      var future = new Future<A>();
      promise = new FuturePromise(future);
      return future;
    }

    public static Future<A> async(Act<Promise<A>> body) {
      var future = async(out var promise);
      body(promise);
      return future;
    }

    public void onComplete(Act<A> action) {
      if (value.isSome) action(value.get);
      else listeners.Add(action);
    }

    public Future<B> map<B>(Fn<A, B> f) => Future<B>.async(p => onComplete(a => p.complete(f(a))));
    public Future<B> flatMap<B>(Fn<A, Future<B>> f) =>
      Future<B>.async(p => onComplete(a => f(a).onComplete(p.complete)));

    public override string ToString() => $"Future({value})";
  }

  public static partial class Future {
    public static Future<A> successful<A>(A value) => Future<A>.successful(value);
    public static Future<A> unfulfilled<A>() => Future<A>.unfulfilled;
    public static Future<A> async<A>(Act<Promise<A>> body) => Future<A>.async(body);
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);
  }
}
