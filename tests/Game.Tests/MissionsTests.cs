using System;
using System.Reflection;
using Assets.Code;
using Assets.Code.Endless;
using UnityEngine;
using Xunit;
using static Assets.Code.Endless.PlayerMissions;

namespace Game.Tests {
  public class MissionsTests : EngineTest {
    static MissionDataEditor mission(MissionType type, int goal = 0, WorldLevelId? level = null) =>
      new MissionDataEditor {
        type = type, goal = goal, reward = 100,
        hasMissionLevel = level.HasValue, missionLevel = level.GetValueOrDefault()
      };

    /// <summary>As the engine's serializer fills them from the game data.</summary>
    static PlayerMissions playerMissions(MissionDataEditor[] funnel, MissionDataEditor[] missions) {
      var pm = new PlayerMissions();
      typeof(PlayerMissions).GetField("missionFunnel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pm, funnel);
      typeof(PlayerMissions).GetField("missions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pm, missions);
      pm.init(new[] { "Forest", "Desert" });
      return pm;
    }

    public MissionsTests() => DrasatorPrefs.instance.missionFunnelMissonsCompleted.value = 0;

    [Fact]
    public void theFunnelComesFirstThenARandomMissionOfAnotherType() {
      var pm = playerMissions(
        new[] { mission(MissionType.CollectCoins, 50), mission(MissionType.CompleteHighestLevel) },
        new[] { mission(MissionType.CollectCoins, 80), mission(MissionType.DontUsePowerup, level: new WorldLevelId(1, 3)) }
      );

      Assert.Equal(50, pm.currentMission(new WorldLevelId(1, 1)).get.data.goal);
      pm.resetMission();
      var highest = pm.currentMission(new WorldLevelId(1, 2)).get;
      Assert.Equal(MissionType.CompleteHighestLevel, highest.data.type);
      Assert.Equal(" Forest Level 2", highest.description);
      pm.resetMission();
      var random = pm.currentMission(new WorldLevelId(1, 3)).get;
      pm.resetMission();

      var next = pm.currentMission(new WorldLevelId(1, 3)).get;
      Assert.NotEqual(random.data.type, next.data.type);
      var powerupMission = random.data.type == MissionType.DontUsePowerup ? random : next;
      Assert.True(powerupMission.isMissionForWorldLevel(new WorldLevelId(1, 3), new WorldLevelId(1, 3)));
      Assert.False(powerupMission.isMissionForWorldLevel(new WorldLevelId(1, 2), new WorldLevelId(1, 3)));
    }

    [Fact]
    public void aFunnelMissionOutOfBoundsIsSkipped() {
      var pm = playerMissions(
        new[] { mission(MissionType.CompleteHighestLevel), mission(MissionType.CollectCoins, 30) }, new MissionDataEditor[0]
      );

      Assert.Equal(MissionType.CollectCoins, pm.currentMission(new WorldLevelId(2, 1)).get.data.type);
      Assert.Equal(2, DrasatorPrefs.instance.missionFunnelMissonsCompleted.value);
    }

    [Fact]
    public void theSavedMissionIsReadBackAfterARestart() {
      var funnel = new[] { mission(MissionType.GoXMetersInEndless, 500, new WorldLevelId(2, 4)) };
      var chosen = playerMissions(funnel, new MissionDataEditor[0]).currentMission(new WorldLevelId(2, 5)).get;
      PlayerPrefs.reload();

      var readBack = playerMissions(new MissionDataEditor[0], new MissionDataEditor[0])
        .currentMission(new WorldLevelId(2, 5)).get;

      Assert.Equal(chosen.description, readBack.description);
      Assert.Equal(MissionType.GoXMetersInEndless, readBack.data.type);
      Assert.Equal(500, readBack.data.goal);
      Assert.Equal(new WorldLevelId(2, 4), readBack.data.missionLevel.get);
    }
  }
}
