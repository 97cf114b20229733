// Replacement of the maker's utility library (com.beltelor.TLPLib): running work on the main thread.
// On the engine stand-in the frame loop's queue (Frames.onMainThread) needs no setting up.
namespace com.beltelor.TLPLib.Threads {
  public static class OnMainThread {
    /// <summary>Readies the main thread's queue; call on the main thread.</summary>
    public static void init() { }
  }
}
