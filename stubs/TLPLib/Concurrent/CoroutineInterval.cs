// Replacement of the maker's utility library (com.beltelor.TLPLib): the progress through a span of
// time, read from the engine's clock each time a coroutine steps through it.
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.TLPLib.Concurrent {
  public struct IntervalPoint {
    /// <summary>From 0 at the start to 1 at the end.</summary>
    public readonly float value;
    public IntervalPoint(float value) { this.value = value; }
  }

  /// <summary>Gives the progress at each step, ending with 1 once the duration has passed.</summary>
  public class CoroutineInterval : IEnumerable<IntervalPoint> {
    readonly Duration duration;
    readonly TimeScale timeScale;

    public CoroutineInterval(Duration duration, TimeScale timeScale = TimeScale.Unity) {
      this.duration = duration;
      this.timeScale = timeScale;
    }

    public IEnumerator<IntervalPoint> GetEnumerator() {
      var start = ASync.now(timeScale);
      while (true) {
        var passed = ASync.now(timeScale) - start;
        if (passed >= duration.seconds) {
          yield return new IntervalPoint(1);
          yield break;
        }
        yield return new IntervalPoint(passed / duration.seconds);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
