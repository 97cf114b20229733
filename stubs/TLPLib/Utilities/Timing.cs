// Replacement of the maker's utility library (com.beltelor.TLPLib): timing of named, nested
// scopes of work.
using System.Collections.Generic;
using System.Diagnostics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.TLPLib.Utilities {
  public interface ITiming {
    void openScope(string name);
    void closeScope();
    void scopeIteration();
  }

  /// <summary>Measures each scope in real time and hands the result on when the scope closes.</summary>
  public class Timing : ITiming {
    public struct Data {
      /// <summary>The scope's name, with the names of the scopes it is in: "root/stage".</summary>
      public readonly string scope;
      public readonly Duration duration;
      public readonly int iterations;

      public Data(string scope, Duration duration, int iterations) {
        this.scope = scope;
        this.duration = duration;
        this.iterations = iterations;
      }

      public string durationStr => $"{duration.millis}ms" + (iterations > 0 ? $" in {iterations} iterations" : "");
    }

    class Scope {
      public readonly string name;
      public readonly Stopwatch stopwatch = Stopwatch.StartNew();
      public int iterations;
      public Scope(string name) { this.name = name; }
    }

    readonly Act<Data> onClose;
    readonly Stack<Scope> scopes = new Stack<Scope>();

    public Timing(Act<Data> onClose) { this.onClose = onClose; }

    public void openScope(string name) =>
      scopes.Push(new Scope(scopes.Count == 0 ? name : $"{scopes.Peek().name}/{name}"));

    public void closeScope() {
      var scope = scopes.Pop();
      onClose(new Data(scope.name, new Duration((int) scope.stopwatch.ElapsedMilliseconds), scope.iterations));
    }

    public void scopeIteration() => scopes.Peek().iterations++;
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
