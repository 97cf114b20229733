/*
 * Builds analytics events for the game: each class gathers its data in the constructor and turns
 * it into an event name plus a string-to-string parameter dictionary for Flurry and for the
 * IBeltarixTDEvent tracker. Classes that implement IFlurryEvents or IBeltarixTDEvents fill
 * immutable lists once in the constructor, so one game action can yield several events per
 * tracker. Subclasses of AE_DrasatorEvent instead override flurryParams, and each level calls the
 * base and appends its own keys, so a leaf such as AE_RaceEndFlurry carries race, mission and
 * result keys together. RaceEventData and MissionData are the shared inputs passed down these
 * chains.
 */
using Assets.Code.Screens;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Data;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using Screen = Assets.Code.Screens.Screen;
using static Assets.Code.AE_DrasatorEvent;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
  /// <summary>
  /// Reports the player leaving the game, tagged with the screen they were on, plus extra
  /// first-session events when no screen is loaded yet.
  /// </summary>
  public class AE_DrasatorAbandonGame : IFlurryEvents, IBeltarixTDEvents {
    const string eventName = "Game_Abandon";
    private const string screenParamKey = "screen";

    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_DrasatorAbandonGame(DrasatorPrefs prefs, 
      Option<Screen> location) {
      // The lists start empty because the splash-abandon events are appended conditionally below;
      // ImmutableList.Add returns a new list, which is why each Add result is assigned back to the
      // property.
      flurryEvents = ImmutableList<IFlurryEvent>.Empty;
      beltarixTdEvents = ImmutableList<IBeltarixTDEvent>.Empty;

      // Event for the current screen
      var locationName = location.fold<string>(
        "Splash_Screen",
        screen => screen.analyticsScreenName);

      // locationName falls back to "Splash_Screen" when location is none, so a Game_Abandon event
      // with a filled screen key is added on every construction.
      flurryEvents = flurryEvents
        .Add(new FlurryEvent(eventName, 
          createFlurryParams().addAnd(
            screenParamKey, locationName
          )
        ));

      // FTUE events
      // If quit on splash screen and this is 1st time
      if (location.fold(false, _ => true) == false && prefs.isFirstSession) {
        // The fold yields false only for a none location, so this branch runs when the game is
        // left before any screen exists and the prefs mark a first session. It adds one event to
        // each tracker on top of Game_Abandon, and Flurry receives only the shared minimal params
        // object, passed as is.
        flurryEvents = flurryEvents.Add(new FlurryEvent("Splash_Screen_Abandon", minimalFlurryParams_doNotMutate));
        beltarixTdEvents = beltarixTdEvents.Add(
          new BeltarixTDEvent(
            "Firstlaunch_Splash_Screen_Abandon",
            createParams().addCurrentDate()));
      }
    }
  }

  /// <summary>
  /// Emits one event per tracker for each step of the first Google Play services sign-in prompt.
  /// The tracker event keeps a fixed name and puts the step in an Action parameter, while the
  /// Flurry name embeds the step, e.g. SignInFailed gives First_google_play_services_SignInFailed.
  /// </summary>
  public class AE_DrasatorFirstGooglePlayServices : IBeltarixTDEvents, IFlurryEvents
  {
    public enum Action
    {
      PopupShown, SignInCompleted, SignInFailed, AppAbandoned
    }

    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }
    public ImmutableList<IFlurryEvent> flurryEvents { get; }

    public AE_DrasatorFirstGooglePlayServices(Action action)
    {
      beltarixTdEvents = ImmutableList.Create<IBeltarixTDEvent>(
        new BeltarixTDEvent("First_google_play_services", createParams().addCurrentDate().addAnd("Action", action.ToString()))
      );

      flurryEvents = ImmutableList.Create<IFlurryEvent>(
        new FlurryEvent(string.Format("First_google_play_services_{0}", action), minimalFlurryParams_doNotMutate)
      );
    }
  }

  /// <summary>
  /// Records home screen actions. For TapPlay, Flurry gets Homescreen_TapPlay and the tracker gets
  /// Homescreen with Action=TapPlay; when prefs report the first entry into the home screen, a
  /// First_ copy of each is appended, e.g. First_Homescreen_TapPlay and First_Homescreen.
  /// </summary>
  public class AE_DrasatorHomeScreen : IFlurryEvents, IBeltarixTDEvents {
    public enum Action {
      Opened, TapPlay, TapAchievement, TapStore, TapBuyCoins, TapSettings, AppAbandoned, TapJaltavanBubble, JaltavanJinglePlayed
    }

    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_DrasatorHomeScreen(DrasatorPrefs prefs, Action action) {
      var eventNameOrig = $"Homescreen_{action}";

      flurryEvents = ImmutableList.Create<IFlurryEvent>(
        new FlurryEvent(eventNameOrig, minimalFlurryParams_doNotMutate)
      );

      // Dates here come from System.DateTime.Now, the device's local time, rather than the
      // addCurrentDate helper used by most other events in this file.
      beltarixTdEvents = ImmutableList.Create<IBeltarixTDEvent>(
        new BeltarixTDEvent("Homescreen", createParams().addDate(System.DateTime.Now).addAnd("Action", action.ToString()))
      );

      if (prefs.enteredIntoHomeScreenForFirstTime) {
        var eventNameFirst = $"First_{eventNameOrig}";
        flurryEvents = flurryEvents.Add(new FlurryEvent(eventNameFirst, minimalFlurryParams_doNotMutate));
        beltarixTdEvents = beltarixTdEvents.Add(new BeltarixTDEvent("First_Homescreen", createParams().addDate(System.DateTime.Now).addAnd("Action", action.ToString())));
      }
    }
  }

  /// <summary>
  /// Snapshot at session start: lifetime data, the highest unlocked world level, the coin balance
  /// and a User_Status derived from network reachability through asUserType.
  /// </summary>
  public class AE_GameStartSession : IBeltarixTDEvent {
    public string eventName { get; } = "Game_Start_Session";
    public IDictionary<string, string> beltarixParams { get; }
    public AE_GameStartSession(NetworkReachability network, HighestWorldLevelUnlocked highestUnlocked, int coins) {
      beltarixParams = createParams()
        .addCurrentDateTime()
        .addLifeTimeData()
        .addHighestWorldLevelUnlocked(highestUnlocked)
        .addAnd("Currency", coins.ToString())
        .addAnd("User_Status", network.asUserType());
    }
  }

  /// <summary>
  /// Tracker-only pause event carrying date and time, lifetime data and the current currency
  /// balance.
  /// </summary>
  public class AE_DrasatorPauseGame : IBeltarixTDEvent {

    public string eventName { get; } = "Game_Pause";
    public IDictionary<string, string> beltarixParams { get; }

    public AE_DrasatorPauseGame(int currency) {
      beltarixParams = createParams()
        .addCurrentDateTime()
        .addLifeTimeData()
        .addAnd("Currency", currency.ToString());
    }
  }

  /// <summary>
  /// Race context shared by the race events; Flurry receives it as current_world, current_level,
  /// mission_level ("Yes"/"No") and current_vehicle, and the tracker as the capitalised Current_
  /// and Mission_Level keys.
  /// </summary>
  public struct RaceEventData {
    public readonly string world;
    public readonly int level;
    public readonly bool isMissionLevel;
    public readonly string currentVehicle;

    public RaceEventData(string world, int level, bool isMissionLevel, string currentVehicle)
    {
      this.world = world;
      this.level = level;
      this.isMissionLevel = isMissionLevel;
      this.currentVehicle = currentVehicle;
    }
  }

  public struct MissionData
  {
    public readonly bool complete;
    public readonly Option<string> description;
    public readonly Option<MissionType> type;

    public MissionData(bool complete, Option<string> description, Option<MissionType> type)
    {
      this.complete = complete;
      this.description = description;
      this.type = type;
    }

    /// <summary>
    /// Maps an optional mission into MissionData: with none, description and type are both none,
    /// while complete still comes from missionCompleted, so a race without a mission still reports
    /// a mission_complete value.
    /// </summary>
    public static MissionData fromMissionData(Option<MissionDataWithDesc> missionOpt, bool missionCompleted) =>
      new MissionData(
        complete: missionCompleted,
        description: missionOpt.map(mission => mission.description),
        type: missionOpt.map(mission => mission.data.type)
      );
  }

  /// <summary>
  /// Base for Flurry events about a race; flurryParams extends base.flurryParams() with four keys
  /// from raceEventData, and subclasses append further keys by calling this override in turn.
  /// </summary>
  public abstract class AE_RaceEvent : AE_DrasatorEvent
  {
    private readonly RaceEventData raceEventData;

    protected AE_RaceEvent(RaceEventData raceEventData)
    {
      this.raceEventData = raceEventData;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("current_world", raceEventData.world)
        .addAnd("current_level", raceEventData.level.ToString())
        .addAnd("mission_level", raceEventData.isMissionLevel ? "Yes" : "No")
        .addAnd("current_vehicle", raceEventData.currentVehicle);
  }

  /// <summary>
  /// Appends mission keys after the race keys. mission_type and mission_name are passed as options,
  /// so for a race without a mission only mission_complete has a definite value.
  /// </summary>
  public abstract class AE_RaceMissionEvent : AE_RaceEvent
  {
    private readonly MissionData missionData;

    protected AE_RaceMissionEvent(RaceEventData raceEventData, MissionData missionData) : base(raceEventData)
    {
      this.missionData = missionData;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("mission_complete", missionData.complete ? "Yes" : "No")
        .addOptAnd("mission_type", missionData.type.map(missionType => missionType.ToString()))
        .addOptAnd("mission_name", missionData.description);
  }

  /// <summary>
  /// Session end: Session_Time is the duration in milliseconds, and Shown_Ad_In_Current_Screen uses
  /// bool.ToString, so it reads "True" or "False" rather than the "Yes"/"No" used elsewhere.
  /// currentScreen is not optional here, and its analyticsScreenName is read directly.
  /// </summary>
  public class AE_GameEndSession : IBeltarixTDEvent {
    public string eventName { get; } = "Game_End_Session";
    public IDictionary<string, string> beltarixParams { get; }
    public AE_GameEndSession(NetworkReachability network, int coins, Duration sessionDuration,
      Screen currentScreen,
      bool hasShownAdInCurrentScreen) {
      beltarixParams = createParams()
        .addCurrentDateTime()
        .addLifeTimeData()
        .addAnd("Currency", coins.ToString())
        .addAnd("Session_Time", sessionDuration.millis.ToString())
        .addAnd("User_Type", network.asUserType())
        .addAnd("Current_Screen", currentScreen.analyticsScreenName)
        .addAnd("Shown_Ad_In_Current_Screen", hasShownAdInCurrentScreen.ToString());
    }
  }

  public class AE_JaltavanTV : IBeltarixTDEvent {
    public enum Action { IconVisible, Tap, StartLoading, FinishLoading, FailLoading, Close };

    public string eventName { get; } = "Jaltavan_TV";
    public IDictionary<string, string> beltarixParams { get; }

    /// <summary>
    /// Maps each Action to a snake_case value; an undefined value, such as a cast integer, is
    /// logged as an error and reported as "N/A" instead of throwing, so the event still builds.
    /// </summary>
    string actionToStr(Action act) {
      switch (act) {
        case Action.IconVisible: return "icon_visible";
        case Action.Tap: return "tap";
        case Action.StartLoading: return "start_loading";
        case Action.FinishLoading: return "finish_loading";
        case Action.FailLoading: return "fail_loading";
        case Action.Close: return "close";
        default:
          Log.error(new System.ArgumentException(act.ToString(), nameof(act)));
          return "N/A";
      }
    }

    public AE_JaltavanTV(Action action) {
      beltarixParams = createParams().addCurrentDateTime().addLifeTimeData()
        .addAnd("Action", actionToStr(action));
    }
  }

  /// <summary>
  /// Produces one Flurry "Race Start" event and one tracker "Race_Start" event. The attempt type is
  /// written as "New"/"Retry" for Flurry but as the enum name "NEW"/"RETRY" for the tracker.
  /// </summary>
  public class AE_RaceStart : IFlurryEvents, IBeltarixTDEvents
  {
    public enum AttemptType { NEW, RETRY }

    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_RaceStart(RaceEventData raceEventData,
      AttemptType type,
      EndlessLevel.GameMode raceType,
      int currency, 
      DrasatorPlayUI.BoostType boostType,
      string boostUpgraded, string screenName)
    {
      flurryEvents = ImmutableList<IFlurryEvent>.Empty;
      beltarixTdEvents = ImmutableList<IBeltarixTDEvent>.Empty;

      // This class is not an AE_RaceEvent, so the Flurry event gets only the base params and
      // attempt_type; the race, currency and boost details go to the tracker event alone.
      flurryEvents = flurryEvents.Add(new FlurryEvent("Race Start",
        createFlurryParams().addAnd("attempt_type", type == AttemptType.NEW ? "New" : "Retry")));

      beltarixTdEvents = beltarixTdEvents.Add(
        new BeltarixTDEvent("Race_Start",
        createParams().addCurrentDate()
          .addRaceDaySessionParams()
          .addAnd("Currency", currency.ToString())
          .addAnd("Race_Type", raceType.ToString())
          .addAnd("Current_World", raceEventData.world)
          .addAnd("Current_Level", raceEventData.level.ToString())
          .addAnd("Current_Vehicle", raceEventData.currentVehicle)
          .addAnd("Mission_Level", raceEventData.isMissionLevel ? "Yes" : "No")
          .addAnd("Boost_Upgrade", boostUpgraded)
          .addAnd("Boost_Type", boostType.ToString())
          .addAnd("Attempt_Type", type.ToString())
          .addAnd("Race_Start_Page", screenName))
        );
    }
  }

  /// <summary>
  /// Flurry "Race end" event whose params come from the whole override chain: race keys, then
  /// mission keys, then level_won.
  /// </summary>
  public class AE_RaceEndFlurry : AE_RaceMissionEvent {
    public override string eventName => "Race end";

    readonly int globalLeaderboardRank;
    private readonly bool levelWon;

    public AE_RaceEndFlurry(RaceEventData raceEventData, MissionData missionData, bool levelWon) : base(raceEventData, missionData)
    {
      this.levelWon = levelWon;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("level_won", this.levelWon ? "Yes" : "No");
  }

  /// <summary>
  /// Race result. Flurry gets AE_RaceEndFlurry with race, mission and level_won keys, while the
  /// tracker event carries the same facts plus economy, revive, energy, video icon, time and
  /// distance figures, each converted to a string.
  /// </summary>
  public class AE_RaceEnd : IFlurryEvents, IBeltarixTDEvents {

    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_RaceEnd(
      RaceEventData raceEventData,
      EndlessLevel.GameMode raceType,
      int currency,
      MissionData missionData,
      Option<int> leaderboardRank,
      int currencyEarned, int spentOnRevives,
      int revivedForCoinsCount, int revivedForAdCount,
      bool outOfEnergy,
      int timeTaken, 
      int totalDistance,
      bool levelWon,
      bool watchVideoIconShown,
      bool watchVideoIconClick,
      bool tapJaltavanBubble) {

      flurryEvents = ImmutableList<IFlurryEvent>.Empty;
      beltarixTdEvents = ImmutableList<IBeltarixTDEvent>.Empty;

      // AE_RaceEndFlurry goes into the list directly as an IFlurryEvent, with no FlurryEvent
      // wrapper, so its name and params come from its own overrides.
      flurryEvents = flurryEvents.Add(new AE_RaceEndFlurry(raceEventData, missionData, levelWon));

      beltarixTdEvents = beltarixTdEvents.Add(
        new BeltarixTDEvent("Race_End",
            createParams().addCurrentDate()
              .addRaceDaySessionParams()
              .addAnd("Currency", currency.ToString())
              .addAnd("Race_Type", raceType.ToString())
              .addAnd("Current_World", raceEventData.world)
              .addAnd("Current_Level", raceEventData.level.ToString())
              .addAnd("Current_Vehicle", raceEventData.currentVehicle)
              .addAnd("Mission_Level", raceEventData.isMissionLevel ? "Yes" : "No")
              .addAnd("Mission_Completed", missionData.complete ? "Yes" : "No")
              .addOptAnd("Mission_Type", missionData.type.map(missionType => missionType.ToString()))
              .addOptAnd("Mission_Name", missionData.description)
              .addAnd("Level_won", levelWon ? "Yes" : "No")
              .addAnd("Currency_Earned", currencyEarned.ToString())
              .addAnd("Currency_Spent", spentOnRevives.ToString())
              .addAnd("ContinueByCoins_Used", revivedForCoinsCount.ToString())
              .addAnd("ContinueByVideo_Used", revivedForAdCount.ToString())
              .addAnd("Out_Of_Energy", outOfEnergy ? "Yes" : "No")
              .addAnd("Watch_video_icon_shown", watchVideoIconShown ? "Yes" : "No")
              .addAnd("Watch_video_icon_click", watchVideoIconClick ? "Yes" : "No")
              .addAnd("Total_Time_Taken", timeTaken.ToString())
              .addAnd("Total_Distance_Covered", totalDistance.ToString())
              .addAnd("Tap_Jaltavan_Bubble", tapJaltavanBubble ? "Yes" : "No")
            ));
    }
  }

  /// <summary>
  /// Revive events differ from each other only by name; both inherit the race and mission params
  /// unchanged.
  /// </summary>
  public class AE_ReviveByCoins : AE_RaceMissionEvent
  {
    public override string eventName => "Revive_By_Coins";
    public AE_ReviveByCoins(RaceEventData raceEventData, MissionData missionData) : base(raceEventData, missionData)
    {
    }
  }

  public class AE_ReviveByAd : AE_RaceMissionEvent
  {
    public override string eventName => "Revive_By_Video";

    public AE_ReviveByAd(RaceEventData raceEventData, MissionData missionData) : base(raceEventData, missionData)
    {
    }
  }

  /// <summary>
  /// Adds the unlocked vehicle's name after the race keys; current_vehicle still reflects
  /// raceEventData.
  /// </summary>
  public class AE_UnlockVehicle : AE_RaceEvent
  {
    public override string eventName => "Unlock_Vehicle";
    private readonly string vehicleName;

    public AE_UnlockVehicle(RaceEventData raceEventData, string vehicleName) : base(raceEventData)
    {
      this.vehicleName = vehicleName;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("vehicle_name", vehicleName);
  }

  /// <summary>
  /// Reports a boost upgrade with the boost enum name as boost_type and the bar value as
  /// boost_value, after the race keys.
  /// </summary>
  public class AE_UpgradeBoost : AE_RaceEvent {
    public override string eventName => "Upgrade_Boost";

    readonly DrasatorPlayUI.BoostType type;
    readonly int barValue;

    public AE_UpgradeBoost(RaceEventData raceEventData, DrasatorPlayUI.BoostType type, int barValue) : base(raceEventData)
    {
      this.type = type;
      this.barValue = barValue;
    }

    public override IDictionary<string, string> flurryParams() =>
      base.flurryParams()
        .addAnd("boost_type", type.ToString())
        .addAnd("boost_value", barValue.ToString());
  }

  /// <summary>
  /// Reports which race-end button was tapped; the button goes into the event name and the mission
  /// result into the params.
  /// </summary>
  public class AE_RaceEndTap : AE_RaceEvent
  {
    public enum ButtonTap { HOME, RESTART, NEXT, REWARD }
    private readonly Option<bool> missionCompleteOpt;

    /// <summary>
    /// HOME maps to "Home", RESTART to "Retry", NEXT to "Next" and REWARD to "Reward"; an undefined
    /// value logs an error and returns an empty string, which would give the name "Raceend__Tap".
    /// </summary>
    string getTapString(ButtonTap tapType) =>
      tapType.mapVal(t => {
        switch (t)
        {
          case ButtonTap.HOME: return "Home";
          case ButtonTap.RESTART: return "Retry";
          case ButtonTap.NEXT: return "Next";
          case ButtonTap.REWARD: return "Reward";
          default:
            Log.error(new System.ArgumentOutOfRangeException(nameof(t), t, null));
            return "";
        }
      });

    /// <summary>
    /// The name is computed from tapType on each read, e.g. RESTART yields "Raceend_Retry_Tap";
    /// because this is a property, setting tapType after missionCompleteOpt in the constructor
    /// causes no problem.
    /// </summary>
    public override string eventName => $"Raceend_{getTapString(tapType)}_Tap";
    private readonly ButtonTap tapType;

    public AE_RaceEndTap(RaceEventData raceEventData, ButtonTap tapType, bool missionComplete) : base(raceEventData)
    {
      // REWARD taps store none, so addOptAnd receives no mission_complete value for them; other
      // taps store the passed flag, later shown as "Yes" or "No".
      this.missionCompleteOpt = tapType.mapVal<ButtonTap, Option<bool>>(t =>
        t == ButtonTap.REWARD ? F.none<bool>() : F.some(missionComplete));

      this.tapType = tapType;
    }

    public override IDictionary<string, string> flurryParams()
    {
      return 
        base.flurryParams()
        .addOptAnd("mission_complete", this.missionCompleteOpt.map(b => b ? "Yes" : "No"));
    }
  }

  /// <summary>
  /// Base for out-of-energy events. flurryParams starts a fresh dictionary from createParams()
  /// instead of extending base.flurryParams(), so it holds the race-day session params plus world
  /// and level.
  /// </summary>
  public abstract class AE_OutOfEnergyEventBase : AE_DrasatorEvent
  {
    protected string worldName;
    protected int level;

    protected AE_OutOfEnergyEventBase(string worldName, int level)
    {
      this.worldName = worldName;
      this.level = level;
    }

    public override IDictionary<string, string> flurryParams() =>
      createParams()
        .addRaceDaySessionParams()
        .addAnd("current_world", worldName)
        .addAnd("current_level", level.ToString());
  }

  /// <summary>
  /// Sent for the first out-of-energy occurrence; it shares all params with AE_OutOfEnergyEvent and
  /// differs only by name.
  /// </summary>
  public class AE_FirstOutOfEnergyEvent : AE_OutOfEnergyEventBase
  {
    public override string eventName => "first_out_of_energy";

    public AE_FirstOutOfEnergyEvent(string worldName, int level) : base(worldName, level)
    {
    }
  }

  /// <summary>
  /// Sent for later out-of-energy occurrences, with the same params as the first-time event.
  /// </summary>
  public class AE_OutOfEnergyEvent : AE_OutOfEnergyEventBase
  {
    public override string eventName => "out_of_energy";

    public AE_OutOfEnergyEvent(string worldName, int level) : base(worldName, level)
    {
    }
  }

  /// <summary>
  /// Base for store events; like the out-of-energy base it builds params from createParams() with
  /// the race-day session params and the completed level count.
  /// </summary>
  public abstract class AE_StoreEvent : AE_DrasatorEvent
  {
    private readonly int levelsCompleted;

    protected AE_StoreEvent(int levelsCompleted)
    {
      this.levelsCompleted = levelsCompleted;
    }

    public override IDictionary<string, string> flurryParams() =>
      createParams()
      .addRaceDaySessionParams()
      .addAnd("levels_completed", levelsCompleted.ToString());
  }

  /// <summary>
  /// Energy bought by watching ads; it has no purchase value, so only the store base params are
  /// sent.
  /// </summary>
  public class AE_BuyEnergyAds : AE_StoreEvent
  {
    public override string eventName => "Buy_Energy_Ads";

    public AE_BuyEnergyAds(int levelsCompleted) : base(levelsCompleted)
    {
    }
  }

  /// <summary>
  /// Adds the purchase value as iap_value after levels_completed.
  /// </summary>
  public abstract class AE_StoreEventValue : AE_StoreEvent
  {
    private readonly int iapValue;

    protected AE_StoreEventValue(int levelsCompleted, int iapValue) : base(levelsCompleted)
    {
      this.iapValue = iapValue;
    }

    public override IDictionary<string, string> flurryParams()=>
      base.flurryParams().addAnd("iap_value", iapValue.ToString());
  }

  /// <summary>
  /// Successful energy purchase through in-app payment, carrying levels_completed and iap_value.
  /// </summary>
  public class AE_BuyEnergyIAP : AE_StoreEventValue
  {
    public override string eventName => "Buy_Energy_IAP";

    public AE_BuyEnergyIAP(int levelsCompleted, int iapValue) : base(levelsCompleted, iapValue)
    {
    }
  }

  /// <summary>
  /// Failed purchase, sent with the same params as a successful one and distinguished only by its
  /// event name.
  /// </summary>
  public class AE_BuyFailed : AE_StoreEventValue
  {
    public override string eventName => "Buy_Failed";

    public AE_BuyFailed(int levelsCompleted, int iapValue) : base(levelsCompleted, iapValue)
    {
    }
  }
}
