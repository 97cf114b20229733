using System;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using static Assets.Code.Endless.PlayerMissions;

namespace Assets.Code.Endless {
  /// <summary>
  /// A mission as it is set up in the inspector: what to do, the coins it rewards, the level it is
  /// tied to (if any) and the range of highest unlocked levels for which it can be offered.
  /// </summary>
  [Serializable]
  public class MissionDataEditor {
    public bool isEnabled = true;
    public MissionType type;
    public uint reward;
    /// <summary>Coins, object id, meters or seconds, depending on the type.</summary>
    public int goal;
    public bool hasMissionLevel;
    public WorldLevelId missionLevel;
    public WorldLevelId offeredFrom = new WorldLevelId(1, 1);
    public WorldLevelId offeredUntil = new WorldLevelId(uint.MaxValue, uint.MaxValue);

    public Data data => new Data(
      type, reward, goal, hasMissionLevel ? F.some(missionLevel) : F.none<WorldLevelId>(), offeredFrom, offeredUntil
    );

    public override string ToString() => $"{nameof(MissionDataEditor)}[{(isEnabled ? "" : "disabled, ")}{data}]";

    public struct Data {
      public readonly MissionType type;
      public readonly uint reward;
      public readonly int goal;
      public readonly Option<WorldLevelId> missionLevel;
      public readonly WorldLevelId offeredFrom, offeredUntil;

      public Data(
        MissionType type, uint reward, int goal, Option<WorldLevelId> missionLevel,
        WorldLevelId offeredFrom, WorldLevelId offeredUntil
      ) {
        this.type = type;
        this.reward = reward;
        this.goal = goal;
        this.missionLevel = missionLevel;
        this.offeredFrom = offeredFrom;
        this.offeredUntil = offeredUntil;
      }

      /// <summary>Whether the mission can be offered to a player whose highest level is this one.</summary>
      public bool inBounds(WorldLevelId topLevelUnlocked) =>
        offeredFrom <= topLevelUnlocked && topLevelUnlocked <= offeredUntil;

      public override string ToString() =>
        $"{type}, {nameof(reward)}: {reward}, {nameof(goal)}: {goal}, {nameof(missionLevel)}: {missionLevel}, " +
        $"offered {offeredFrom} to {offeredUntil}";
    }
  }
}
