using Assets.Code.Cars;
using Assets.Code.Endless;

namespace Assets.Code.GameType {
  /// <summary>The data of the Drasator version: its missions and its animations.</summary>
  public class DataForGameTypeDrasator : DataForGameTypeFKR {
    public PlayerMissions playerMissions;
    public DrasatorAnimations drasatorAnimsPrefab;
  }
}
