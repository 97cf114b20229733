/*
 * Tests PlayerMissions: funnel missions come first and in order, then random missions; the chosen
 * mission survives a restart; and the reward is paid at a race's end. PlayerMissions gets its
 * private lists by reflection, as the engine's serializer fills them. The screens part that
 * handles the end-of-race event is made without running its constructor, with only the fields that
 * handling reads set by name. The funnel position lives in DrasatorPrefs.instance, which the
 * constructor sets to zero before each test.
 */
using System;
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Code;
using Assets.Code.Currency;
using Assets.Code.Endless;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Player;
using Xunit;
using static Assets.Code.Endless.PlayerMissions;

namespace Game.Tests {
  public class MissionsTests : EngineTest {
    /// <summary>
    /// Every mission's reward is 100, the amount the reward test expects; without a level,
    /// hasMissionLevel is false and missionLevel is the default.
    /// </summary>
    static MissionDataEditor mission(MissionType type, int goal = 0, WorldLevelId? level = null) =>
      new MissionDataEditor {
        type = type, goal = goal, reward = 100,
        hasMissionLevel = level.HasValue, missionLevel = level.GetValueOrDefault()
      };

    /// <summary>As the engine's serializer fills them from the game data.</summary>
    static PlayerMissions playerMissions(MissionDataEditor[] funnel, MissionDataEditor[] missions) {
      var pm = new PlayerMissions();
      // missionFunnel and missions are private, so they are set by reflection before init, which
      // takes the world names used in mission descriptions.
      typeof(PlayerMissions).GetField("missionFunnel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pm, funnel);
      typeof(PlayerMissions).GetField("missions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pm, missions);
      pm.init(new[] { "Forest", "Desert" });
      return pm;
    }

    public MissionsTests() => DrasatorPrefs.instance.missionFunnelMissionsCompleted.value = 0;

    [Fact]
    public void theFunnelComesFirstThenARandomMissionOfAnotherType() {
      var pm = playerMissions(
        new[] { mission(MissionType.CollectCoins, 50), mission(MissionType.CompleteHighestLevel) },
        new[] { mission(MissionType.CollectCoins, 80), mission(MissionType.DontUsePowerup, level: new WorldLevelId(1, 3)) }
      );

      Assert.Equal(50, pm.currentMission(new WorldLevelId(1, 1)).get.data.goal);
      // resetMission moves on to the next mission; once the funnel is used up, currentMission
      // picks from the random list.
      pm.resetMission();
      var highest = pm.currentMission(new WorldLevelId(1, 2)).get;
      Assert.Equal(MissionType.CompleteHighestLevel, highest.data.type);
      // For world 1, level 2 the description names the world 'Forest' and level 2, with a leading
      // space.
      Assert.Equal(" Forest Level 2", highest.description);
      pm.resetMission();
      var random = pm.currentMission(new WorldLevelId(1, 3)).get;
      pm.resetMission();

      // The next random mission has a type other than the last one's, so the two picks cover both
      // listed missions; the powerup mission is whichever of them has that type.
      var next = pm.currentMission(new WorldLevelId(1, 3)).get;
      Assert.NotEqual(random.data.type, next.data.type);
      var powerupMission = random.data.type == MissionType.DontUsePowerup ? random : next;
      // A mission bound to a level matches only that level: (1, 3) matches and (1, 2) does not.
      Assert.True(powerupMission.isMissionForWorldLevel(new WorldLevelId(1, 3), new WorldLevelId(1, 3)));
      Assert.False(powerupMission.isMissionForWorldLevel(new WorldLevelId(1, 2), new WorldLevelId(1, 3)));
    }

    [Fact]
    public void aFunnelMissionOutOfBoundsIsSkipped() {
      var pm = playerMissions(
        new[] { mission(MissionType.CompleteHighestLevel), mission(MissionType.CollectCoins, 30) }, new MissionDataEditor[0]
      );

      // At world 2, level 1 the highest-level mission is passed over and the coin mission given;
      // the funnel counter reads 2 afterwards.
      Assert.Equal(MissionType.CollectCoins, pm.currentMission(new WorldLevelId(2, 1)).get.data.type);
      Assert.Equal(2, DrasatorPrefs.instance.missionFunnelMissionsCompleted.value);
    }

    [Fact]
    public void theSavedMissionIsReadBackAfterARestart() {
      var funnel = new[] { mission(MissionType.GoXMetersInEndless, 500, new WorldLevelId(2, 4)) };
      // Choosing a mission saves it; after a reload, a PlayerMissions with both lists empty can
      // give only the saved mission.
      var chosen = playerMissions(funnel, new MissionDataEditor[0]).currentMission(new WorldLevelId(2, 5)).get;
      PlayerPrefs.reload();

      var readBack = playerMissions(new MissionDataEditor[0], new MissionDataEditor[0])
        .currentMission(new WorldLevelId(2, 5)).get;

      Assert.Equal(chosen.description, readBack.description);
      Assert.Equal(MissionType.GoXMetersInEndless, readBack.data.type);
      Assert.Equal(500, readBack.data.goal);
      Assert.Equal(new WorldLevelId(2, 4), readBack.data.missionLevel.get);
    }
  
    /// <summary>
    /// DeclaredOnly makes GetField look in one class at a time, so the loop in set reaches private
    /// fields declared in base classes.
    /// </summary>
    const BindingFlags anyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Sets the field in each class of the object that declares one of that name.</summary>
    static void set(object o, string name, object value) {
      // Walks from the object's class up to object; each class that declares the name gets the
      // value, so a name declared in two classes is set in both.
      for (var t = o.GetType(); t != null; t = t.BaseType) t.GetField(name, anyField)?.SetValue(o, value);
    }

    /// <summary>A part as the player's scenes make one, each reference it leaves empty given the player's blank.</summary>
    static A part<A>(string name) where A : Component => Blank.make<A>(name, null);

    /// <summary>
    /// The screens part as far as the end of a race's mission needs it: the race screen, the
    /// mission popup, the coins and their counter, the missions and the first world.
    /// </summary>
    static ScreensInitPartDrasator screensPart(PlayerMissions missions, GameCoinsModel coins, PlayScreen play) {
      var popup = part<MissionPopup>("Mission popup");
      var binding = new GameObject("Screens").AddComponent<ScreensBinding>();
      binding.play = play;
      binding.missionPopup = popup;
      var data = ScriptableObject.CreateInstance<DataForGameTypeDrasator>();
      data.playerMissions = missions;
      var counter = part<GameCoinsView>("Coins");
      var world = WorldTests.world(WorldTests.binding("Forest"), 1);
      world.unlockTemporary();

      // GetUninitializedObject makes the part without running its constructor or field
      // initializers, so only the fields set below have values and every other field is null or
      // zero.
      var screensPart = (ScreensInitPartDrasator) RuntimeHelpers.GetUninitializedObject(typeof(ScreensInitPartDrasator));
      set(screensPart, "screens", binding);
      set(screensPart, "gameData", data);
      set(screensPart, "gameCoins", coins);
      set(screensPart, "gameCoinsView", counter);
      set(screensPart, "wModels", ImmutableArray.Create(world));
      set(screensPart, "currentMission", RxRef.a(F.none<MissionDataWithDesc>()));
      return screensPart;
    }

    /// <summary>
    /// Each row gives mission done, race won and the coins expected: only when both are true is the
    /// reward of 100 paid.
    /// </summary>
    [Theory]
    [InlineData(true, true, 100)]
    [InlineData(true, false, 0)]
    [InlineData(false, true, 0)]
    public void theMissionRewardIsGivenOnlyWhenTheMissionIsDoneAndTheRaceWon(bool done, bool won, int reward) {
      var missions = playerMissions(new[] { mission(MissionType.CollectCoins, 50) }, new[] { mission(MissionType.DontUsePowerup) });
      // With prefs emptied before each test the saved coins start at zero, so after the event they
      // equal the reward paid.
      var coins = new GameCoinsModel(RxRef.a(false));
      var play = part<PlayScreen>("Play");
      play.missionCompleted = done;
      // levelWon is set by reflection through the property's setter instead of by assignment.
      typeof(PlayScreen).GetProperty(nameof(PlayScreen.levelWon)).SetValue(play, won);
      var drasatorPart = screensPart(missions, coins, play);
      var current = missions.currentMission(new WorldLevelId(1, 1)).get;

      // handleScreenEvent is private; it gets a Summary mission event for the current mission, as
      // at the end of a race.
      typeof(ScreensInitPartDrasator).GetMethod("handleScreenEvent", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(drasatorPart, new object[] { new ScreenEventMission(ScreenEventMission.PopupMode.Summary, current) });

      Assert.Equal(reward, coins.savedCoins);
      // A paid reward also moves the missions on, from the funnel's coin mission to the random
      // powerup one; without a reward the coin mission stays current.
      Assert.Equal(reward == 0 ? MissionType.CollectCoins : MissionType.DontUsePowerup,
        missions.currentMission(new WorldLevelId(1, 1)).get.data.type);
    }
  }
}
