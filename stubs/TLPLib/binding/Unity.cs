// Replacement of the maker's utility library (com.beltelor.TLPLib): binding a stream of values to
// an animation, one at a time.
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace com.beltelor.TLPLib.binding {
  public static class Unity {
    /// <summary>Starts f for every value, stopping what f started for the value before.</summary>
    public static ISubscription bind<A>(IObservable<A> observable, Fn<A, Coroutine> f) {
      Coroutine last = null;
      return observable.subscribe(a => {
        last?.stop();
        last = f(a);
      });
    }
  }
}
