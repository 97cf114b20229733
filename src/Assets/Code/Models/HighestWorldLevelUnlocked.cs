using static Assets.Code.Endless.PlayerMissions;

namespace Assets.Code.Models {
  /// <summary>
  /// The furthest level the player can play in a world: the one after the levels completed, or its
  /// last level once all are.
  /// </summary>
  public class HighestWorldLevelUnlocked {
    public readonly WorldModel world;
    public readonly LevelId level;

    public HighestWorldLevelUnlocked(WorldModel world) {
      this.world = world;
      level = new LevelId(System.Math.Min(world.levelsCompleted.value, world.binding.numberOfLevels - 1));
    }

    public static implicit operator WorldLevelId(HighestWorldLevelUnlocked highest) =>
      WorldLevelId.convertNrToWorldLevelId(highest.world.worldNr, (uint) highest.level.value);

    public override string ToString() => $"{nameof(HighestWorldLevelUnlocked)}[{world}, {level}]";
  }
}
