// Replacement of the maker's utility library (com.beltelor.TLPLib): timing of named, nested
// scopes of work.
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.TLPLib.Utilities {
  public interface ITiming {
    void openScope(string name);
    void closeScope();
    void scopeIteration();
  }

  public class TimingNoOp : ITiming {
    public static readonly ITiming instance = new TimingNoOp();
    TimingNoOp() { }

    public void openScope(string name) { }
    public void closeScope() { }
    public void scopeIteration() { }
  }

  public static class TimingExts {
    /// <summary>The timing itself when the log writes at that level, else one that does nothing.</summary>
    public static ITiming ifLogLevel(this ITiming timing, Log.Level level, ILog log) {
      var enabled =
        level == Log.Level.verbose ? log.isVerbose()
        : level == Log.Level.debug ? log.isDebug()
        : level == Log.Level.info ? log.isInfo()
        : level != Log.Level.warn || log.isWarn();
      return enabled ? timing : TimingNoOp.instance;
    }
  }
}
