/*
 * Builds the parameter map for one "Ads" analytics event describing a single ad impression. The
 * constructor starts from AE_DrasatorEvent.createParams, adds date-time and lifetime data, then
 * chains addAnd and addOptAnd calls. The three nested enums supply the Ad_Type, Video_Type and
 * Action values by their ToString names.
 */
using com.beltelor.TLPLib.Functional;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;
using Assets.Code.Models;
using Assets.Code.Screens;

namespace Assets.Code {
  public class AE_AdShown : IBeltarixTDEvent {
    public string eventName { get; } = "Ads";
    public IDictionary<string, string> beltarixParams { get; }

    public AE_AdShown(
      int currency, HighestWorldLevelUnlocked highestUnlocked,
      Option<CarsSkinModel> car, Screen currentScreen,
      bool payingUser, ShownAdType adType,
      ShownAdVideoType videoType, ShownAdVideoAction action,
      Option<string> errorInBetween, string adNetwork
    ) {
      // Enum values are written by name through ToString, so renaming a member changes the
      // reported string; for example, ShownAdVideoAction.Closed is sent as "Closed".
      beltarixParams =
        AE_DrasatorEvent.createParams()
          .addCurrentDateTime()
         .addLifeTimeData()
         .addAnd("Currency", currency.ToString())
         .addHighestWorldLevelUnlocked(highestUnlocked)
         .addOptAnd("Current_Vehicle", car.map(c => c.iapData.analyticsId))
         .addAnd("IAP_Done_Previous", payingUser ? "Yes": "No")
         .addAnd("Ad_Type", adType.ToString())
         .addAnd("Video_Type", videoType.ToString())
         .addAnd("Action", action.ToString())
         .addOptAnd("Ad_Crash", errorInBetween)
         .addAnd("Ad_Network", adNetwork)
         .addAnd("Ad_location", currentScreen.analyticsScreenName);
    }

    public enum ShownAdType {
      Video, Interstitial
    }

    public enum ShownAdVideoType {
      Reward,
      Forced
    }

    public enum ShownAdVideoAction {
      Completed,
      Closed
    }
  }
}
