// Replacement of the maker's utility library (com.beltelor.TLPLib): retrying an action that reports
// its failures, waiting longer before each new try.
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Retry {
  public class Retry<A> {
    readonly int retryCount;
    readonly float timeToAdd;
    readonly Action f;
    readonly Act<A> didntWorkCallback;
    int retries;

    /// <param name="timeToAdd">The wait before the n-th retry is n times this many seconds.</param>
    public Retry(int retryCount, float timeToAdd, Action f, Act<A> didntWorkCallback) {
      this.retryCount = retryCount;
      this.timeToAdd = timeToAdd;
      this.f = f;
      this.didntWorkCallback = didntWorkCallback;
    }

    public void start() {
      retries = 0;
      f();
    }

    /// <summary>Tries again later, or gives up with the message once the retries are used up.</summary>
    public void failure(Fn<A> message) {
      if (retries >= retryCount) didntWorkCallback(message());
      else {
        retries++;
        ASync.WithDelay(timeToAdd * retries, f, timeScale: TimeScale.UnityUnscaled);
      }
    }
  }
}
