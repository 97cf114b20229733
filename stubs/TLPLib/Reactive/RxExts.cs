// Replacement of the maker's utility library (com.beltelor.TLPLib): operators on observables and
// reactive values. A derived reactive value follows its sources from when it is made; merged
// streams (join) deliver the events of all their sources.
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Reactive {
  public static class RxJoinExts {
    public static IObservable<A> join<A>(this IObservable<A> observable, params IObservable<A>[] others) {
      var joined = new Subject<A>();
      observable.subscribe(joined.push);
      foreach (var other in others) other.subscribe(joined.push);
      return joined;
    }

    public static IObservable<A> joinAll<A>(this IObservable<A>[] observables) {
      var joined = new Subject<A>();
      foreach (var observable in observables) observable.subscribe(joined.push);
      return joined;
    }

    /// <summary>
    /// The events, but at most one in each period of the time scale's clock: those that come
    /// sooner after the last one let through are dropped.
    /// </summary>
    public static IObservable<A> onceEvery<A>(this IObservable<A> observable, Data.Duration period, TimeScale timeScale) {
      var last = float.NegativeInfinity;
      return observable.filter(_ => {
        var now = ASync.now(timeScale);
        if (now - last < period.seconds) return false;
        last = now;
        return true;
      });
    }

    public static IObservable<Unit> joinDiscard<A, B>(this IObservable<A> observable, IObservable<B> other) {
      var joined = new Subject<Unit>();
      observable.subscribe(_ => joined.push(F.unit));
      other.subscribe(_ => joined.push(F.unit));
      return joined;
    }
  }
}

namespace com.beltelor.TLPLib.Extensions {
  public static class RxExts {
    public static Reactive.IObservable<B> map<A, B>(this Reactive.IObservable<A> observable, Fn<A, B> f) {
      var mapped = new Subject<B>();
      observable.subscribe(a => mapped.push(f(a)));
      return mapped;
    }

    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> f) {
      var mapped = new RxRef<B>(f(rx.value));
      rx.subscribe(a => mapped.value = f(a));
      return mapped;
    }

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> ra, IRxVal<B> rb) {
      var zipped = new RxRef<Tpl<A, B>>(F.t(ra.value, rb.value));
      ra.subscribe(a => zipped.value = F.t(a, rb.value));
      rb.subscribe(b => zipped.value = F.t(ra.value, b));
      return zipped;
    }

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(this IRxVal<A> ra, IRxVal<B> rb, IRxVal<C> rc) =>
      ra.zip(rb).zip(rc).map(t => F.t(t._1._1, t._1._2, t._2));

    /// <summary>(previous, new) each time the value changes after this call.</summary>
    public static Reactive.IObservable<Tpl<A, A>> changes<A>(this IRxVal<A> rx) {
      var changes = new Subject<Tpl<A, A>>();
      var previous = F.none<A>();
      rx.subscribe(a => {
        foreach (var prev in previous) changes.push(F.t(prev, a));
        previous = F.some(a);
      });
      return changes;
    }

    /// <summary>Delivers events while the owner is alive, and unsubscribes once it is destroyed.</summary>
    public static ISubscription subscribeWhileAlive<A>(this Reactive.IObservable<A> observable, Component owner, Act<A> onEvent) =>
      subscribeWhile(observable, () => owner, onEvent);

    public static ISubscription subscribeWhileAlive<A>(this Reactive.IObservable<A> observable, GameObject owner, Act<A> onEvent) =>
      subscribeWhile(observable, () => owner, onEvent);

    static ISubscription subscribeWhile<A>(Reactive.IObservable<A> observable, Fn<bool> alive, Act<A> onEvent) {
      ISubscription sub = null;
      sub = observable.subscribe(a => {
        if (alive()) onEvent(a);
        else sub?.unsubscribe();
      });
      return sub;
    }

    /// <summary>Delivers each event with its subscription, so the handler can end it.</summary>
    public static ISubscription subscribe<A>(this Reactive.IObservable<A> observable, Act<A, ISubscription> onEvent) {
      ISubscription sub = null;
      sub = observable.subscribe(a => onEvent(a, sub));
      return sub;
    }

    /// <summary>Delivers the next event only.</summary>
    public static ISubscription subscribeForOneEvent<A>(this Reactive.IObservable<A> observable, Act<A> onEvent) {
      ISubscription sub = null;
      var done = false;
      sub = observable.subscribe(a => {
        if (done) return;
        done = true;
        sub?.unsubscribe();
        onEvent(a);
      });
      if (done) sub.unsubscribe();
      return sub;
    }

    /// <summary>Completes with the next event.</summary>
    public static Future<A> toFuture<A>(this Reactive.IObservable<A> observable) =>
      Future<A>.async(p => observable.subscribeForOneEvent(a => p.tryComplete(a)));
  }
}
