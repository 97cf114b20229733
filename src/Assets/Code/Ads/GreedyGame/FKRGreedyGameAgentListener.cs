using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;
using GreedyGame.Runtime;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Hears how GreedyGame's start went: available completes with true when its campaign is ready,
  /// false when there is none or it failed.
  /// </summary>
  public class FKRGreedyGameAgentListener : IAgentListener {
    readonly ILog log;
    readonly Promise<bool> availableP;
    public readonly Future<bool> available;

    public FKRGreedyGameAgentListener(ILog log) {
      this.log = log;
      available = Future<bool>.async(out availableP);
    }

    public void onAvailable() {
      if (log.isDebug()) log.debug($"{nameof(FKRGreedyGameAgentListener)}: available");
      availableP.tryComplete(true);
    }

    public void onUnavailable() {
      if (log.isDebug()) log.debug($"{nameof(FKRGreedyGameAgentListener)}: unavailable");
      availableP.tryComplete(false);
    }

    public void onProgress(int progress) {
      if (log.isDebug()) log.debug($"{nameof(FKRGreedyGameAgentListener)}: progress {progress}");
    }

    public void onError(string error) {
      log.warn($"{nameof(FKRGreedyGameAgentListener)}: {error}");
      availableP.tryComplete(false);
    }
  }
}
