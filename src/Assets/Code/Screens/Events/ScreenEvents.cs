using Assets.Code.Endless;

namespace Assets.Code.Screens.Events {
  /// <summary>A world was unlocked; the world select centres on it.</summary>
  public class ScreenEventWorldUnlocked : ScreenEvent {
    public readonly uint worldNr;
    public ScreenEventWorldUnlocked(uint worldNr) { this.worldNr = worldNr; }
    public override string ToString() => $"{nameof(ScreenEventWorldUnlocked)}[{worldNr}]";
  }

  /// <summary>The car was lost: offer to revive it; reviveCount is how many times it was revived this race.</summary>
  public class ScreenEventOpenReviveScreen : ScreenEvent {
    public readonly int reviveCount;
    public ScreenEventOpenReviveScreen(int reviveCount) { this.reviveCount = reviveCount; }
    public override string ToString() => $"{nameof(ScreenEventOpenReviveScreen)}[{reviveCount}]";
  }

  /// <summary>The player chose to revive the car, paying with coins or with an ad.</summary>
  public class ScreenEventRevive : ScreenEvent {
    public enum ReviveType { COINS, AD }
    public readonly ReviveType type;
    public ScreenEventRevive(ReviveType type) { this.type = type; }
    public override string ToString() => $"{nameof(ScreenEventRevive)}[{type}]";
  }

  /// <summary>The player turned the revive down.</summary>
  public class ScreenEventCancelRevive : ScreenEventSimple {
    public static readonly ScreenEventCancelRevive instance = new ScreenEventCancelRevive();
    ScreenEventCancelRevive() {}
  }

  /// <summary>Open the shop at a tab.</summary>
  public class ScreenEventOpenShop : ScreenEvent {
    public enum Tab { Coins, Energy }
    public readonly Tab tab;
    public ScreenEventOpenShop(Tab tab) { this.tab = tab; }
    public override string ToString() => $"{nameof(ScreenEventOpenShop)}[{tab}]";
  }

  /// <summary>Show the mission popup: the mission, that it is done or failed, or the summary after the race.</summary>
  public class ScreenEventMission : ScreenEvent {
    public enum PopupMode { ShowMission, Complete, Failed, Summary }
    public readonly PopupMode mode;
    public readonly MissionDataWithDesc data;

    public ScreenEventMission(PopupMode mode, MissionDataWithDesc data) {
      this.mode = mode;
      this.data = data;
    }

    public override string ToString() => $"{nameof(ScreenEventMission)}[{mode}, {data}]";
  }

  /// <summary>The player claimed the day's reward.</summary>
  public class ScreenEventClaimDailyReward : ScreenEventSimple {}

  /// <summary>Go back to the start screen and play its animation.</summary>
  public class ScreenEventBackToStartAndShowAnimation : ScreenEventSimple {}
}
