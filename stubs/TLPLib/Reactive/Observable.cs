// Replacement of the maker's utility library (com.beltelor.TLPLib): observable streams of events
// and the subscriptions to them.
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  public interface ISubscription {
    bool isSubscribed { get; }
    void unsubscribe();
  }

  public class Subscription : ISubscription {
    public static readonly ISubscription empty = new Subscription(() => { });

    Action onUnsubscribe;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public bool isSubscribed => onUnsubscribe != null;

    public void unsubscribe() {
      var action = onUnsubscribe;
      onUnsubscribe = null;
      action?.Invoke();
    }
  }

  public interface IObservable<out A> {
    ISubscription subscribe(Act<A> onEvent);

    /// <summary>The events that match.</summary>
    IObservable<A> filter(Fn<A, bool> predicate) {
      var filtered = new Subject<A>();
      subscribe(a => { if (predicate(a)) filtered.push(a); });
      return filtered;
    }
  }

  public interface IObserver<in A> {
    void push(A value);
  }

  /// <summary>Delivers each submitted event to the subscribers, in the order they subscribed.</summary>
  public class Observable<A> : IObservable<A> {
    readonly List<Tpl<Subscription, Act<A>>> subscribers = new List<Tpl<Subscription, Act<A>>>();

    public virtual ISubscription subscribe(Act<A> onEvent) {
      Subscription sub = null;
      sub = new Subscription(() => subscribers.RemoveAll(t => t._1 == sub));
      subscribers.Add(F.t(sub, onEvent));
      return sub;
    }

    protected void submit(A value) {
      foreach (var t in subscribers.ToArray())
        if (t._1.isSubscribed) t._2(value);
    }
  }

  public static class Observable {
    /// <summary>An event on every frame of the engine's loop (after Update).</summary>
    public static IObservable<Unit> everyFrame {
      get {
        var frames = new Subject<Unit>();
        Concurrent.ASync.EveryFrame(() => {
          frames.push(F.unit);
          return true;
        });
        return frames;
      }
    }
  }

  public class Subject<A> : Observable<A>, IObserver<A> {
    public void push(A value) => submit(value);
  }
}
