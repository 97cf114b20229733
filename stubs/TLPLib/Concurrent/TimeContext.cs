// Replacement of the maker's utility library (com.beltelor.TLPLib): the clock that waits measure
// time with, real time since the start unless another is given.
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.TLPLib.Concurrent {
  public interface ITimeContext {
    Duration passedSinceStartup { get; }
  }

  public class TimeContext : ITimeContext {
    public static readonly ITimeContext DEFAULT = new TimeContext();

    public Duration passedSinceStartup => Duration.fromSeconds(Time.realtimeSinceStartup);

    public static ITimeContext orDefault(ITimeContext context) => context ?? DEFAULT;
  }
}
