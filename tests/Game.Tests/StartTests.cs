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
      Assert.Equal("7", Object.FindObjectsOfType<Text>().Single(t => t.name == "currencyText").text);
      Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.text == "You need more coins for this car.");
    }
  }
}
