using System;
using com.beltelor.ObroVia.Purchases;

namespace Assets.Code.GameType {
  /// <summary>The purchases every version sells: the whole game, and no more ads.</summary>
  [Serializable]
  public class GameIAPs {
    public IAP fullGame, noAds;
  }
}
