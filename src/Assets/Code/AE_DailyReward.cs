/*
 * Builds the "Daily_Reward" event parameters from the current date-time, lifetime data, the
 * persisted race count read from DrasatorPrefs.instance, the currency amount, and two Yes/No flags
 * for whether the watch-video icon was shown and clicked.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
  public class AE_DailyReward : IBeltarixTDEvent {
    public string eventName { get; } = "Daily_Reward";
    public IDictionary<string, string> beltarixParams { get; }

    public AE_DailyReward(
      int currency, bool watchVideoIconShown, bool watchVideoIconClick
    ) {
      beltarixParams =
        AE_DrasatorEvent.createParams()
          .addCurrentDateTime()
         .addLifeTimeData()
         .addAnd("Race_Number", DrasatorPrefs.instance.racesSinceInstallation.ToString())
         .addAnd("Currency", currency.ToString())
         .addAnd("Watch_video_icon_shown", watchVideoIconShown ? "Yes" : "No")
         .addAnd("Watch_video_icon_click", watchVideoIconClick ? "Yes" : "No");
    }
  }
}
