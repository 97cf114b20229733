/*
 * Builds the "Store_IAP" event parameters for one store purchase step. Currency, the paying flag,
 * and the IAPType and IAPAction names always go in through addAnd. The car title, value and price
 * arrive as Options and go through addOptAnd. The highest unlocked world level is added by its own
 * extension.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Models;

namespace Assets.Code {
  public class AE_StoreIAP : IBeltarixTDEvent {
    public string eventName { get; } = "Store_IAP";
    public IDictionary<string, string> beltarixParams { get; }

    public enum IAPAction {
      Visit,
      Click,
      ClosedIncomplete,
      PurchaseFailed,
      PurchaseComplete
    }

    public enum IAPType {
      Coins,
      Energy
    }

    public AE_StoreIAP(
      int currency,
      Option<CarsSkinModel> car,
      bool payingUser,
      IAPType iapType,
      IAPAction iapAction,
      Option<int> value,
      Option<string> price, HighestWorldLevelUnlocked highestUnlocked
    ) {
      beltarixParams =
        AE_DrasatorEvent.createParams()
          .addCurrentDateTime()
         .addLifeTimeData()
         .addAnd("Currency", currency.ToString())
         .addHighestWorldLevelUnlocked(highestUnlocked)
         .addOptAnd("current_car",
                    car.map(c => c.iapData.defaultLanguageListing.title))
         .addAnd("IAP_Done_Previous", payingUser ? "Yes" : "No")
         .addAnd("IAP_type", iapType.ToString())
         .addAnd("IAP_action", iapAction.ToString())
         .addOptAnd("Value", value.map(i => i.ToString()))
         .addOptAnd("Price", price);
    }
  }
}
