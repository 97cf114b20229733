using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// A coin of the level. With the Jaltavan skin on, the play screen counts it as 3 coins and
  /// shows the Jaltavan animation when it is picked up.
  /// </summary>
  public class GreedyGameCoin : MonoBehaviour {
    public bool jaltavanSkin;
  }
}
