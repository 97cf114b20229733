using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// Adds a Future for the initialized value; tryInit may be called repeatedly before it completes.
  /// </summary>
  public interface IDelayedInitSubsystem<A> : ITryInitSubsystem {
    Future<A> future { get; }
  }

  /// <summary>
  /// Subsystem which can attempt to initialize itself at any time.
  /// </summary>
  public interface ITryInitSubsystem {
    /// <summary>
    /// Tries to initialize the subsystem. This could be a no-op because 
    /// initialization conditions aren't true yet.
    /// Idempotent.
    /// </summary>
    void tryInit();
  }
}
