using System.Linq;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Data;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Screen = Assets.Code.Screens.Screen;

namespace Game.Tests {
  /// <summary>The game as the player starts it: the build's scenes, the Loader's stages, the menus.</summary>
  public class StartTests : EngineTest {
    static Screen active => Object.FindObjectsOfType<Screen>().Single();

    static void start() {
      Program.start();
      runUntil(() => SceneManager.GetSceneByName(SRScenes.Loader.name).name == null, 1200);
    }

    static void tap(string name) => Assert.True(Program.run("tap " + name), name);

    static string shown(string name) => Object.FindObjectsOfType<Text>().Single(t => t.name == name).text;

    /// <summary>The first level of the first world, driven with the gas held.</summary>
    static void race() {
      start();
      tap("start");
      tap("Drasator World 1");
      tap("1");
      tap("Red car");
      Assert.True(Program.run("hold goButton 1"));
    }

    [Fact]
    public void theLoaderRunsItsStagesAndTheStartScreenShows() {
      start();
      Assert.IsType<StartScreen>(active);
    }

    [Fact]
    public void aPlayableLevelLeadsToCarSelectWhereALockedCarIsBoughtForItsPrice() {
      PrefVal.player.integer("game-coins", 0).value = 30;
      start();
      tap("start");
      tap("Drasator World 1");
      tap("lockImage");
      Assert.IsType<LevelSelectScreenForwarder>(active);
      tap("1");
      Assert.IsType<CarSelectScreenForwarder>(active);

      tap("Blue car");
      tap("Yes");
      Program.wait(2);
      Assert.Equal("7", shown("currencyText"));
      Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.text == "You need more coins for this car.");
    }

    [Fact]
    public void aLevelIsFinishedAtTheFinishAndItsCompletionKept() {
      race();
      Assert.True(Program.run("touch Finish"));
      Program.wait(1);
      Assert.IsType<LevelFinishedScreenForwarder>(active);
      Assert.Equal("level 1 finished", shown("levelFinishText"));
      Assert.Equal(1, PrefVal.player.integer("completed|Drasator World 1", 0).value);
    }

    [Fact]
    public void aLostCarIsRevivedForCoinsAndOtherwiseTheRaceEndsLost() {
      PrefVal.player.integer("game-coins", 0).value = 100;
      race();
      Assert.True(Program.run("touch Die"));
      Assert.IsType<ReviveScreen>(active);
      tap("reviveButton");
      Assert.IsType<PlayScreen>(active);
      Assert.Equal(52, PrefVal.player.integer("game-coins", 0).value);

      Assert.True(Program.run("touch Die"));
      tap("cancelButton");
      Assert.IsType<LevelFinishedScreenForwarder>(active);
      Assert.Equal("level failed", shown("levelFailedText"));
    }
  }
}
