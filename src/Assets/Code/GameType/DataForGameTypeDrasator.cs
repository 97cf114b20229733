using System.Collections.Generic;
using Assets.Code.Cars;
using Assets.Code.Endless;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.GameType {
  /// <summary>The data of the Drasator version: its missions, its animations and its energy refill.</summary>
  public class DataForGameTypeDrasator : DataForGameTypeFKR {
    public PlayerMissions playerMissions;
    public DrasatorAnimations drasatorAnimsPrefab;
    public IAP refillFuel;

    public override IEnumerable<UnvalidatedIAP> allIAPs() =>
      base.allIAPs().Concat(new UnvalidatedIAP($"{nameof(DataForGameTypeDrasator)}.{nameof(refillFuel)}", refillFuel));
  }
}
