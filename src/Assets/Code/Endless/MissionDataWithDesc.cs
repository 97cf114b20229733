using System;
using System.Collections.Generic;
using System.Text;
using com.beltelor.TLPLib.Functional;
using static Assets.Code.Endless.PlayerMissions;

namespace Assets.Code.Endless {
  /// <summary>
  /// The player's current mission with the text that describes it.
  /// </summary>
  public class MissionDataWithDesc {
    public readonly MissionDataEditor.Data data;
    public readonly string description;

    public MissionDataWithDesc(MissionDataEditor editor, string description) : this(editor.data, description) {}

    MissionDataWithDesc(MissionDataEditor.Data data, string description) {
      this.data = data;
      this.description = description;
    }

    /// <summary>
    /// Whether the mission is played at that level: the highest unlocked level for
    /// CompleteHighestLevel, the tied level when there is one, any level otherwise.
    /// </summary>
    public bool isMissionForWorldLevel(WorldLevelId level, WorldLevelId highestLevel) =>
      data.type == MissionType.CompleteHighestLevel
        ? level == highestLevel
        : data.missionLevel.fold(true, missionLevel => missionLevel == level);

    /// <summary>Like isMissionForWorldLevel, for any level of the world.</summary>
    public bool isMissionForWorld(uint worldNr, WorldLevelId highestLevel) =>
      data.type == MissionType.CompleteHighestLevel
        ? highestLevel.worldNr == worldNr
        : data.missionLevel.fold(true, missionLevel => missionLevel.worldNr == worldNr);

    /// <summary>
    /// Parts: type, reward, goal, tied level (empty when none), offered from, offered until,
    /// description in UTF-8.
    /// </summary>
    public IEnumerable<byte[]> serialize() => new[] {
      BitConverter.GetBytes((int) data.type),
      BitConverter.GetBytes(data.reward),
      BitConverter.GetBytes(data.goal),
      data.missionLevel.fold(new byte[0], level => level.serialize()),
      data.offeredFrom.serialize(),
      data.offeredUntil.serialize(),
      Encoding.UTF8.GetBytes(description)
    };

    public static Try<MissionDataWithDesc> deserialize(byte[][] parts) => F.doTry(() => new MissionDataWithDesc(
      new MissionDataEditor.Data(
        (MissionType) BitConverter.ToInt32(parts[0], 0),
        BitConverter.ToUInt32(parts[1], 0),
        BitConverter.ToInt32(parts[2], 0),
        parts[3].Length == 0 ? F.none<WorldLevelId>() : F.some(WorldLevelId.deserialize(parts[3]).value.get),
        WorldLevelId.deserialize(parts[4]).value.get,
        WorldLevelId.deserialize(parts[5]).value.get
      ),
      Encoding.UTF8.GetString(parts[6])
    ));

    public override string ToString() => $"{nameof(MissionDataWithDesc)}[{data}, \"{description}\"]";
  }
}
