// Replacement of the maker's utility library (com.beltelor.TLPLib): the log, with levels, written
// through the engine's Debug log.
using System;

namespace com.beltelor.TLPLib.Logger {
  public interface ILog {
    bool isVerbose();
    bool isDebug();
    bool isInfo();
    bool isWarn();
    void verbose(object o);
    void debug(object o);
    void info(object o);
    void warn(object o);
    void error(object o);
  }

  /// <summary>Writes the messages at or above its level.</summary>
  public class UnityLog : ILog {
    public Log.Level level { get; set; }

    public UnityLog(Log.Level level) { this.level = level; }

    bool willLog(Log.Level l) => l >= level;
    public bool isVerbose() => willLog(Log.Level.verbose);
    public bool isDebug() => willLog(Log.Level.debug);
    public bool isInfo() => willLog(Log.Level.info);
    public bool isWarn() => willLog(Log.Level.warn);

    public void verbose(object o) { if (isVerbose()) UnityEngine.Debug.Log($"[VERBOSE] {o}"); }
    public void debug(object o) { if (isDebug()) UnityEngine.Debug.Log($"[DEBUG] {o}"); }
    public void info(object o) { if (isInfo()) UnityEngine.Debug.Log($"[INFO] {o}"); }
    public void warn(object o) { if (isWarn()) UnityEngine.Debug.LogWarning(o); }
    public void error(object o) => UnityEngine.Debug.LogError(o);
  }

  public static class Log {
    public enum Level : byte { verbose, debug, info, warn, error }

    public static readonly ILog defaultLogger = new UnityLog(Level.info);

    public static bool isVerbose => defaultLogger.isVerbose();
    public static bool isDebug => defaultLogger.isDebug();
    public static bool isInfo => defaultLogger.isInfo();
    public static bool isWarn => defaultLogger.isWarn();
    public static bool isError => true;

    public static void verbose(object o) => defaultLogger.verbose(o);
    /// <summary>A debug message, also in release builds.</summary>
    public static void rdebug(object o) => defaultLogger.debug(o);
    public static void info(object o) => defaultLogger.info(o);
    public static void warn(object o) => defaultLogger.warn(o);
    public static void error(object o) => defaultLogger.error(o);
    public static void error(Exception e) => defaultLogger.error(exToStr(e));
    public static void error(object o, Exception e) => defaultLogger.error($"{o}\n{exToStr(e)}");

    public static string exToStr(Exception e) => e?.ToString() ?? "null";
  }
}
