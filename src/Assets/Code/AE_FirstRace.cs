/*
 * Tracks first-race funnel steps, each reported at most once while the stored set persists.
 * AE_FirstRace turns an Action into a dated parameter map plus one Flurry event named
 * First_Race_<Action> that uses the shared minimal params. The report extension gates the send on
 * the race counter from DrasatorPrefs and on a persisted set of already-reported actions. It adds
 * the action to that set after handing the event to the analytics object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code {
  public class AE_FirstRace : IBeltarixTDEvent, IFlurryEvents {
    public string eventName { get; } = "First_Race";
    public IDictionary<string, string> beltarixParams { get; }
    public ImmutableList<IFlurryEvent> flurryEvents { get; }

    public enum Action : byte {
      PlayPetraWorldSelected,
      PlayPetraLevel1Selected,
      PlayPetraLevel1Start,
      FirstAcceleratePress,
      FirstFireExtinguish,
      FirstFireSkip,
      FirstElevatorCleared,
      FirstBehindTheWallsCleared,

      // Level finish page buttons
      Cleared,
      Failed,
      Revived,
      ReviveCanceled,
      ClearedNext,
      ClearedHome,
      ClearedRetry,

      AppAbandoned
    }

    public AE_FirstRace(Action action) {
      beltarixParams =
        AE_DrasatorEvent.createParams()
         .addDate(DateTime.Now)
         .addAnd("Action", action.ToString());
      flurryEvents = ImmutableList.Create<IFlurryEvent>(new FlurryEvent(
        $"{eventName}_{action}", AE_DrasatorEvent.minimalFlurryParams_doNotMutate
      ));
    }
  }

  public static class AE_FirstRaceExts {
    /// <summary>
    /// Each action is stored as its single byte value; on load, byte 0 is cast back to an Action,
    /// with the cast wrapped in F.doTry.
    /// </summary>
    static readonly PrefVal<ImmutableHashSet<AE_FirstRace.Action>> reportedActions =
      PrefVal.player.hashSet<AE_FirstRace.Action>(
        "AE_FirstRaceExts_reportedActions", a => new[] { (byte) a },
        bytes => bytes.get(0).flatMap(b => F.doTry(() => (AE_FirstRace.Action) b).value)
      );

    public static void report(
      this LORVARELAnalytics analytics, AE_FirstRace.Action action,
      bool checkRaceCount = true
    ) {
      // By default only the first race counts: when racesSinceInstallation is 0 or 2 or more,
      // nothing is sent; passing checkRaceCount as false skips this gate.
      if (checkRaceCount && DrasatorPrefs.instance.racesSinceInstallation != 1)
        return;
      
      if (reportedActions.value.Contains(action)) return;
      analytics.report(new AE_FirstRace(action), false);
      reportedActions.value = reportedActions.value.Add(action);
    }
  }
}
