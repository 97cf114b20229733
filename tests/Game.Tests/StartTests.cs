/*
 * Drives the whole game through its real start, from the Loader's scenes to the menus and races,
 * and checks what the screens, texts and saved prefs show afterwards. Most tests set prefs first,
 * call start, then type player commands through Program.run and tap. The active, tap and shown
 * helpers fail as soon as a screen or text is missing or ambiguous. secondStart instead launches
 * the player twice as separate processes that share one prefs folder, so values saved by the first
 * launch are read back by the second.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Forwarded;
using com.beltelor.TLPLib.Data;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Screen = Assets.Code.Screens.Screen;

namespace Game.Tests {
  /// <summary>The game as the player starts it: the build's scenes, the Loader's stages, the menus.</summary>
  public class StartTests : EngineTest {
    /// <summary>
    /// Single throws unless exactly one Screen exists, so every read of active also asserts that
    /// just one screen is up.
    /// </summary>
    static Screen active => Object.FindObjectsOfType<Screen>().Single();

    static void start() {
      Program.start();
      // Waits until the Loader scene can no longer be found by name, with 1200 as runUntil's
      // limit. Every test that needs the menus depends on this, because the Loader must finish its
      // stages first.
      runUntil(() => SceneManager.GetSceneByName(SRScenes.Loader.name).name == null, 1200);
    }

    /// <summary>
    /// The name is passed as the assertion message, so a failed tap reports which object it could
    /// not reach.
    /// </summary>
    static void tap(string name) => Assert.True(Program.run("tap " + name), name);

    /// <summary>
    /// Fails if no Text has that name, or if more than one does.
    /// </summary>
    static string shown(string name) => Object.FindObjectsOfType<Text>().Single(t => t.name == name).text;

    /// <summary>The first level of the first world, driven with the gas held.</summary>
    static void race() {
      // Sets no coins or unlocks, so this route works only with what a fresh player already owns:
      // the first world, level 1 and the Red car.
      start();
      tap("start");
      tap("Drasator World 1");
      tap("1");
      tap("Red car");
      Assert.True(Program.run("hold goButton 1"));
    }

    /// <summary>
    /// Two starts of the game as a phone makes them: each is the player in a process of its own, with
    /// the prefs kept in one folder, and its commands are typed once the start screen shows. What the
    /// second start printed.
    /// </summary>
    static string secondStart(string typedFirst, string typedSecond) {
      // A new Guid folder keeps each call's prefs apart from other tests and from earlier runs,
      // while both of its sessions share the folder.
      var prefs = Path.Combine(Path.GetTempPath(), $"game-tests-{Guid.NewGuid()}");
      string session(string typed) {
        var player = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) {
          RedirectStandardInput = true, RedirectStandardOutput = true
        };
        // Prefs and data both point at the same folder, so whatever the first process saves is
        // there for the second.
        player.Environment["UNITY_STANDIN_PREFS_DIR"] = player.Environment["UNITY_STANDIN_DATA_DIR"] = prefs;
        using var process = Process.Start(player);
        // Waits before typing so the start screen is up, then always ends with quit so the process
        // exits. An empty typed string only adds a blank line.
        process.StandardInput.Write($"wait 12\n{typed}\nquit\n");
        process.StandardInput.Close();
        // Reading all output before WaitForExit keeps a full output pipe from blocking the child
        // while the test waits on it.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
      }
      // The first session's output is dropped; only the prefs it leaves behind matter.
      session(typedFirst);
      return session(typedSecond);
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
      // Tapping the lock must leave the level select up, which is checked next before level 1 is
      // opened.
      tap("lockImage");
      Assert.IsType<LevelSelectScreenForwarder>(active);
      tap("1");
      Assert.IsType<CarSelectScreenForwarder>(active);

      tap("Blue car");
      tap("Yes");
      Program.wait(2);
      // The player started with 30 coins and 7 remain, so buying the Blue car took 23.
      Assert.Equal("7", shown("currencyText"));
      // No "not enough coins" text exists, so the purchase was not refused.
      Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.text == "You need more coins for this car.");
    }

    [Fact]
    public void aWorldUnlockedForHalfAnHourShowsTheTimeLeftOnItsButton() {
      // Stores an unlock that ends 30 minutes from now. By the time the button is read, it shows
      // either 30 or 29 minutes left.
      PrefVal.player.dateTime("time|Drasator World 2", default).value = DateTime.Now.AddMinutes(30);
      start();
      tap("start");
      var button = Object.FindObjectsOfType<WorldButton>().Single(b => b.GetComponentInChildren<Text>().text == "Drasator World 2");
      Assert.Matches("^(29|30):[0-5][0-9]$", button.GetComponentsInChildren<Text>().Single(t => t.name == "timeText").text);
    }

    [Fact]
    public void aLevelIsFinishedAtTheFinishAndItsCompletionKept() {
      race();
      Assert.True(Program.run("touch Finish"));
      Program.wait(1);
      Assert.IsType<LevelFinishedScreenForwarder>(active);
      Assert.Equal("level 1 finished", shown("levelFinishText"));
      // The third argument includes inactive texts, so this reads levelFailedText even while it is
      // hidden on a won race.
      Assert.Equal("level finished", Object.FindObjectOfType<LevelFinishedScreenDrasator>()
        .GetComponentsInChildren<Text>(true).Single(t => t.name == "levelFailedText").text);
      // The finish is also kept as one completed level of the first world.
      Assert.Equal(1, PrefVal.player.integer("completed|Drasator World 1", 0).value);
    }

    [Fact]
    public void theHighestLevelsMissionIsNotDoneByTheFinishOfTheRaceBefore() {
      // Presets one completed level and one finished funnel mission. Finishing level 1 again and
      // going on must then not mark the mission on the next PlayScreen as done.
      PrefVal.player.integer("completed|Drasator World 1", 0).value = 1;
      DrasatorPrefs.instance.missionFunnelMissionsCompleted.value = 1;
      race();
      Assert.True(Program.run("touch Finish"));
      Program.wait(1);
      tap("next");
      Program.wait(2);
      var play = Assert.IsType<PlayScreen>(active);
      Assert.False(play.missionCompleted);
    }

    [Fact]
    public void aLostCarIsRevivedForCoinsAndOtherwiseTheRaceEndsLost() {
      PrefVal.player.integer("game-coins", 0).value = 100;
      race();
      Assert.True(Program.run("touch Die"));
      Assert.IsType<ReviveScreen>(active);
      tap("reviveButton");
      Assert.IsType<PlayScreen>(active);
      // Starting from 100 coins, 52 remain, so the revive cost 48.
      Assert.Equal(52, PrefVal.player.integer("game-coins", 0).value);

      Assert.True(Program.run("touch Die"));
      // On the second death the revive is declined instead, which ends the race as failed.
      tap("cancelButton");
      Assert.IsType<LevelFinishedScreenForwarder>(active);
      Assert.Equal("level failed", shown("levelFailedText"));
    }

    [Fact]
    public void aCarWithoutItsOwnSoundIsLostAndRevived() {
      PrefVal.player.integer("game-coins", 0).value = 100;
      race();
      // Clears the car's own audio while it is racing, so death and revive must run without it.
      PlayScreen.carInstance.get.carSprites.customAudio = null;
      Assert.True(Program.run("touch Die"));
      tap("reviveButton");
      Assert.Equal(PlayScreen.PlayState.PLAYING, Assert.IsType<PlayScreen>(active).state.value);
    }

    [Fact]
    public void theTimeShiftGoesBackAsFarAsItsOwnLevelGives() {
      // Unlocks world 6 for good, sets the time-shift boost to level 3, and marks its tutorial as
      // seen before the race.
      PrefVal.player.boolean("permanent|Drasator World 6", false).value = true;
      PrefVal.player.integer("boost-level|SANDS_OF_TIME", 0).value = 3;
      PrefVal.player.boolean("boost-tutorial|SANDS_OF_TIME", false).value = true;
      race();
      var body = PlayScreen.carInstance.get.body;
      var before = body.velocity.magnitude;
      tap("SANDS_OF_TIME(Clone)");
      // Speed is sampled before the tap and must drop after it.
      Assert.True(body.velocity.magnitude < before);
    }

    [Fact]
    public void onTheSecondStartPlayOpensTheDailyRewardsWhoseCollectPaysTheFirstDay() {
      // The first start types nothing; it only makes the second start a later one.
      var second = secondStart("", "tap start\nscreen\ntap collect\nwait 5\nscreen");
      // Splits the second start's output where collect was tapped. The text before it describes
      // the daily rewards screen, and the text after it describes the world select.
      var collected = second.IndexOf("pointed at: Main/screens/dailyRewards(Clone)/collect");
      Assert.True(collected > 0);
      Assert.Contains("screen: dailyRewards(Clone)", second.Substring(0, collected));
      // The coins read 0 before collecting and 25 after, so the first day pays 25.
      Assert.Contains("currencyText: 0", second.Substring(0, collected));
      Assert.Contains("screen: worldSelect", second.Substring(collected));
      Assert.Contains("currencyText: 25", second.Substring(collected));
    }

    [Fact]
    public void musicAndSoundsTurnedOffStayOffAfterARestart() {
      // The first start turns off music and then sounds. The second only opens settings and prints
      // the screen.
      var second = secondStart("tap settingsButton(Clone)\ntap music/clickForwarder\ntap sounds/clickForwarder",
        "tap settingsButton(Clone)\nscreen");
      Assert.Contains("screen: settings", second);
      // Both toggles print disableGradiant and neither prints enabledGradiant, so both settings
      // were reloaded as off.
      Assert.Equal(2, Regex.Matches(second, "disableGradiant").Count);
      Assert.DoesNotContain("enabledGradiant", second);
    }

    [Fact]
    public void theConsolesClearEnergyEmptiesTheTankSoPlayOpensTheShopsEnergyTab() {
      start();
      Assert.True(Program.run("console"));
      // Empties the energy, so pressing play on a level brings up the shop with its energy tab
      // showing.
      Assert.True(Program.run("console Drasator/Clear energy"));
      tap("start");
      tap("Drasator World 1");
      tap("1");
      tap("Red car");
      Assert.True(Assert.IsType<ShopScreen>(active).buyEnergyTab.gameObject.activeSelf);
    }

    [Fact]
    public void theStartScreensFloaterOpensThePromoWhoseDownloadOpensThePartnersLink() {
      start();
      tap("jaltavanFloatingPrefab(Clone)");
      var promo = Object.FindObjectOfType<JaltavanPromoAnimationHelper>();
      Assert.True(promo.downloadButton.activeInHierarchy && promo.closeButton.activeInHierarchy);
      tap("downloadButton");
      // The download opens a URL containing this marker.
      Assert.Contains("CBSR_WS_", Application.lastOpenedURL);
      // A destroyed Unity object compares as false, so this checks that the promo is gone after
      // the download.
      Assert.False(Object.FindObjectOfType<JaltavanPromoAnimationHelper>());
    }
  }
}
