/*
 * Abstracts the GreedyGame agent: start it with a listener, fetch float or native unit textures,
 * or open an engagement window by unit id.
 */
using GreedyGame.Runtime;

namespace Assets.Code.Ads.GreedyGame {
  public interface IGreedyGameAgent {
    void init(IAgentListener listener);
    void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener);
    void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener);
    void showEngagementWindow(string unit_id);
  }
}
