/*
 * Tap event for the energy or coins buy buttons. The name is built from the button type, so
 * ButtonType.Coins gives "Tap_Buy_Coins". flurryParams adds race, day and session params plus the
 * location passed in.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
  public class AE_TapEnergyCoins : AE_DrasatorEvent {
    private readonly ButtonType buttonType;
    private readonly string location;

    public override string eventName => "Tap_Buy_" + buttonType;

    public AE_TapEnergyCoins(
      ButtonType buttonType, string location
    ) {
      this.buttonType = buttonType;
      this.location = location;
    }

    public override IDictionary<string, string> flurryParams()
      =>
        createParams()
         .addRaceDaySessionParams()
         .addAnd("location", location);

    public enum ButtonType {
      Energy,
      Coins
    }
  }
}
