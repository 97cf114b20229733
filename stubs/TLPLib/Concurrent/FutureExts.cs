// Replacement of the maker's utility library (com.beltelor.TLPLib): combining futures.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Concurrent {
  public static class FutureExts {
    /// <summary>
    /// The future's value, or Left(onTimeout()) if it has not completed within the duration of
    /// unscaled engine time.
    /// </summary>
    public static Future<Either<B, A>> timeout<A, B>(this Future<A> future, Duration duration, Fn<B> onTimeout) =>
      Future<Either<B, A>>.async(p => {
        future.onComplete(a => p.tryComplete(Either<B, A>.Right(a)));
        if (!future.isCompleted)
          ASync.WithDelay(duration, () => p.tryComplete(Either<B, A>.Left(onTimeout())), timeScale: TimeScale.UnityUnscaled);
      });

    /// <summary>
    /// The future's value, or Left(the duration) if it has not completed by the time the clock
    /// has measured that much, checked each frame.
    /// </summary>
    public static Future<Either<Duration, A>> timeout<A>(this Future<A> future, Duration duration, ITimeContext timeContext) =>
      Future<Either<Duration, A>>.async(p => {
        future.onComplete(a => p.tryComplete(Either<Duration, A>.Right(a)));
        var start = timeContext.passedSinceStartup;
        ASync.EveryFrame(() => {
          if (future.isCompleted) return false;
          if (timeContext.passedSinceStartup.millis - start.millis < duration.millis) return true;
          p.tryComplete(Either<Duration, A>.Left(duration));
          return false;
        });
      });

    /// <summary>The Right value once it comes; a Left never completes the future.</summary>
    public static Future<B> dropError<A, B>(this Future<Either<A, B>> future) =>
      Future<B>.async(p => future.onComplete(e => { foreach (var b in e.rightValue) p.tryComplete(b); }));
  }

  public static class FutureZipExts {
    /// <summary>The value once it comes; until then whileNotCompleted.</summary>
    public static Reactive.IRxVal<A> toRxVal<A>(this Future<A> future, A whileNotCompleted) {
      var rx = new Reactive.RxRef<A>(whileNotCompleted);
      future.onComplete(a => rx.value = a);
      return rx;
    }

    /// <summary>whileNotCompleted until the reactive value comes, then that value as it changes.</summary>
    public static Reactive.IRxVal<A> toRxVal<A>(this Future<Reactive.IRxVal<A>> future, A whileNotCompleted) {
      var rx = new Reactive.RxRef<A>(whileNotCompleted);
      future.onComplete(inner => inner.subscribe(a => rx.value = a));
      return rx;
    }

    /// <summary>The option of the value: None until it comes.</summary>
    public static Reactive.IRxVal<Option<A>> toRxVal<A>(this Future<A> future) => future.map(F.some).toRxVal(F.none<A>());

    /// <summary>Both values, once both futures have completed.</summary>
    public static Future<Tpl<A, B>> zip<A, B>(this Future<A> fa, Future<B> fb) =>
      fa.flatMap(a => fb.map(b => F.t(a, b)));
  }

  public static partial class Future {
    /// <summary>The first of the futures to complete.</summary>
    public static Future<A> firstOf<A>(IEnumerable<Future<A>> futures) =>
      Future<A>.async(p => { foreach (var f in futures) f.onComplete(a => p.tryComplete(a)); });

    /// <summary>The first Right, or, when all are Left, the collected Lefts in the futures' order.</summary>
    public static Future<Either<B, A>> firstOfSuccessfulCollect<E, A, B>(
      IEnumerable<Future<Either<E, A>>> futures, Fn<IEnumerable<E>, B> collector
    ) {
      var all = futures.ToArray();
      return Future<Either<B, A>>.async(p => {
        var errors = new Option<E>[all.Length];
        var failed = 0;
        for (var i = 0; i < all.Length; i++) {
          var idx = i;
          all[i].onComplete(e => e.voidFold(
            err => {
              errors[idx] = F.some(err);
              if (++failed == all.Length) p.tryComplete(Either<B, A>.Left(collector(errors.Select(o => o.get))));
            },
            a => p.tryComplete(Either<B, A>.Right(a))
          ));
        }
        if (all.Length == 0) p.tryComplete(Either<B, A>.Left(collector(Enumerable.Empty<E>())));
      });
    }
  }
}
