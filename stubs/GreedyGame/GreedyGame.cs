// Stand-in for the GreedyGame ads SDK (GreedyGame.Runtime): there are no ads. init answers on the next
// frame of the engine's loop that no campaign is available (onUnavailable); texture requests are never
// answered and the engagement window never opens.
using UnityEngine;

namespace GreedyGame.Runtime {
  public interface IAgentListener {
    void onAvailable();
    void onUnavailable();
    void onProgress(int progress);
    void onError(string error);
  }

  public class GreedyGameAgent {
    public delegate void AdunitListener(string unit_id, Texture2D texture);

    GreedyGameAgent() { }

    public static GreedyGameAgent Instance { get; } = new GreedyGameAgent();

    public void init(IAgentListener listener) => Frames.onMainThread(listener.onUnavailable);

    public void getFloatUnitTexture(string unit_id, AdunitListener listener) { }

    public void getNativeUnitTexture(string unit_id, AdunitListener listener) { }

    public void showEngagementWindow(string unit_id) { }
  }
}
