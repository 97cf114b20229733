using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.GameType {
  /// <summary>The data of the Advanced version: its energy refill.</summary>
  public class DataForGameTypeAdvanced : DataForGameTypeFKR {
    public IAP refillFuel;

    public override IEnumerable<UnvalidatedIAP> allIAPs() =>
      base.allIAPs().Concat(new UnvalidatedIAP($"{nameof(DataForGameTypeAdvanced)}.{nameof(refillFuel)}", refillFuel));
  }
}
