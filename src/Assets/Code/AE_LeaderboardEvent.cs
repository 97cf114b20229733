/*
 * Produces two analytics records for one leaderboard interaction: a Flurry "Tap_Leaderboard" event
 * with params from createParams, and a Beltarix "Leaderboard" event carrying the date, lifetime
 * data, currency, paying status and the Action name.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
  public class AE_LeaderboardEvent : IFlurryEvents, IBeltarixTDEvents {
    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }

    public AE_LeaderboardEvent(int currency, bool payingUser, Action action) {
      // Both lists start empty and get one entry each, so every instance holds exactly one event
      // per channel.
      flurryEvents = ImmutableList<IFlurryEvent>.Empty;
      beltarixTdEvents = ImmutableList<IBeltarixTDEvent>.Empty;

      flurryEvents = flurryEvents.Add(new FlurryEvent("Tap_Leaderboard", AE_DrasatorEvent.createParams()));
      beltarixTdEvents = beltarixTdEvents.Add(
        new BeltarixTDEvent(
          "Leaderboard",
          AE_DrasatorEvent.createParams()
           .addCurrentDate()
           .addLifeTimeData()
           .addAnd("Currency", currency.ToString())
           .addAnd("IAP_Done_Previous", payingUser ? "Yes" : "No")
           .addAnd("Action", action.ToString())
        )
      );
    }

    public enum Action {
      VISIT, CLICK, SCROLL
    }
  }
}
