/*
 * Tests screen navigation, dialogs, the lottery, the level finished screens and the pony customize
 * screen, each built by hand from game objects. Screens come from made, inactive and filled by
 * Blank.fill, and are activated only after the test's own references are set. Buttons are pressed
 * by sending a click event straight to their UIClickForwarder, frames are stepped where the code
 * reacts to input or runs over time, and open dialogs are found by searching the live
 * DialogBinding objects.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Endless;
using Assets.Code.Models;
using Assets.Code.Pony;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Lottery;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Screen = Assets.Code.Screens.Screen;
using static Assets.Code.Screens.PlayUI.DrasatorPlayUI;

namespace Game.Tests {
  public class ScreensTests : EngineTest {
    /// <summary>
    /// An empty Screen subclass, so plain screens can be switched without any content.
    /// </summary>
    class MenuScreen : Screen { }

    static T part<T>(string name, Transform parent) where T : Component {
      // Each part carries a RectTransform, as UI objects do, and SetParent with false keeps its
      // local position and scale.
      var go = new GameObject(name, typeof(RectTransform));
      go.transform.SetParent(parent, false);
      return go.AddComponent<T>();
    }

    static DialogFactory dialogs() {
      var prefab = Blank.make<DialogBinding>("Dialog", null);
      return new DialogFactory((RectTransform) new GameObject("Canvas", typeof(RectTransform)).transform, prefab);
    }

    static void click(UIClickForwarder button) => button.OnPointerClick(new PointerEventData());

    /// <summary>
    /// A screen as the player's scenes make one: inactive, with each reference it leaves empty given
    /// the player's blank; the caller wakes it once the test's own parts are set.
    /// </summary>
    static T made<T>(string name) where T : Component {
      var go = new GameObject(name, typeof(RectTransform));
      // Deactivated before the component is added, so the component's wake-up code waits until the
      // test activates the object.
      go.SetActive(false);
      var screen = go.AddComponent<T>();
      Blank.fill(screen, screen.transform);
      return screen;
    }

    /// <summary>
    /// Wraps a world built by WorldTests, with the named cars, in a reactive ref, as the screens
    /// take it.
    /// </summary>
    static IRxRef<WorldModel> world(string name, params string[] cars) =>
      RxRef.a(WorldTests.world(WorldTests.binding(name, cars.Select(WorldTests.car).ToArray()), 1));

    /// <summary>
    /// The blank prefab has no parent, so only a dialog the factory has shown under the Canvas can
    /// match; Single fails if none or more than one is open.
    /// </summary>
    static DialogBinding openDialog() =>
      Object.FindObjectsOfType<DialogBinding>().Single(d => d.gameObject.activeInHierarchy && d.transform.parent != null);

    /// <summary>
    /// Loading, start and worlds screens under one binding, with loading first in allScreens; the
    /// controller gets no-op analytics and a ref holding no world.
    /// </summary>
    static ScreenController screens(out Screen loading, out Screen start, out Screen worlds, DialogFactory dialogFactory = null) {
      var binding = new GameObject("Screens").AddComponent<ScreensBinding>();
      binding.background = new GameObject("Background");
      binding.loading = part<LoadingScreen>("Loading", binding.transform);
      loading = binding.loading;
      start = part<MenuScreen>("Start", binding.transform);
      worlds = part<MenuScreen>("Worlds", binding.transform);
      binding.allScreens = new[] { loading, start, worlds };
      return new ScreenController(
        binding, RxRef.a<WorldModel>(null), AnalyticsTests.noOpAnalytics(), null, RxRef.a(BoostType.NONE),
        _ => { }, dialogFactory ?? dialogs()
      );
    }

    [Fact]
    public void backGoesThroughTheHistoryAndThenQuits() {
      var sc = screens(out var loading, out var start, out var worlds);
      sc.changeScreen(start);
      sc.changeScreen(worlds);
      // Changing screen hides the one before it and keeps it in the history.
      Assert.False(start.gameObject.activeSelf);

      // Escape held for one frame acts as back; releasing it stops the next frames from going back
      // again.
      Input.setKey(KeyCode.Escape, true);
      Frames.run();
      Input.setKey(KeyCode.Escape, false);
      Assert.Same(start, sc.active.value);
      Assert.True(start.gameObject.activeSelf && !worlds.gameObject.activeSelf);
      // Back from start returns to the loading screen, and back with no history left asks the app
      // to quit.
      sc.back();
      Assert.Same(loading, sc.active.value);
      Assert.False(Frames.quitRequested);
      sc.back();
      Assert.True(Frames.quitRequested);
    }

    [Fact]
    public void aQuestionAnswersThroughItsButtonsAndBackClosesTheDialogFirst() {
      var factory = dialogs();
      var sc = screens(out _, out var start, out var worlds, factory);
      sc.changeScreen(start);
      sc.changeScreen(worlds);

      var yes = factory.createQuestion("Leave the race?");
      var dialog = openDialog();
      Assert.Equal("Leave the race?", dialog.text.text);
      // A question's left button reads Yes and answers true; the right button answers false.
      Assert.Equal("Yes", dialog.leftButton.label.text);
      click(dialog.leftButton.click);
      Assert.True(yes.value.get);
      Assert.False(dialog.gameObject.activeSelf);

      var no = factory.createQuestion("Leave the race?");
      click(openDialog().rightButton.click);
      Assert.False(no.value.get);

      var unanswered = factory.createQuestion("Leave the race?");
      // With a dialog open, back closes it without an answer and keeps the current screen.
      sc.back();
      Assert.Same(worlds, sc.active.value);
      Assert.False(unanswered.value.isSome);
      Assert.DoesNotContain(Object.FindObjectsOfType<DialogBinding>(), d => d.gameObject.activeInHierarchy && d.transform.parent != null);
    }

    [Fact]
    public void aLotteryRoundAfterOneWithFewerLockedSkinsOffersEveryBox() {
      var lottery = made<LotteryScreen>("Lottery");
      // Three targets, each of which the screen gives one lottery box.
      lottery.targets = Enumerable.Range(1, 3).Select(i => part<Transform>($"Target {i}", lottery.transform)).ToArray();
      lottery.gameObject.SetActive(true);
      var selected = world("Forest", "Red", "Blue");
      lottery.init(selected, null, null, null, null, _ => { }, null);
      lottery.play();
      // The second round's world has four cars where the first had two; after both rounds every
      // target's box must be active.
      selected.value = world("Desert", "Green", "Pink", "White", "Black").value;
      lottery.play();
      // Inactive boxes are included in the search, so a hidden box fails the check instead of
      // being missed.
      Assert.All(lottery.targets, t => Assert.True(t.GetComponentsInChildren<LotteryBoxBinding>(true).Single().gameObject.activeSelf));
    }

    /// <summary>A level finished screen with coins, shown in a world of a free car and a locked one.</summary>
    static T finishedScreen<T>() where T : LevelFinishedScreenWithCoins {
      var finished = made<T>("Level finished");
      finished.gameObject.SetActive(true);
      // The Forest world with the Red and Blue cars; the Subject takes screen events, which the
      // test does not read.
      finished.init(world("Forest", "Red", "Blue").value, new Subject<ScreenEvent>(), AnalyticsTests.noOpAnalytics(), DefaultGameConfigs.fkrs, null, null);
      return finished;
    }

    /// <summary>A race won at the count of wins that is sure to give the locked car.</summary>
    static void wonRound(LevelFinishedScreenWithCoins finished) {
      var won = new LevelCompletedData(true, 0, 0, 0, 30, 60, F.none<LevelCompletedAdvancedData>(), 100, F.none<FinishPlace>(), EndlessLevel.GameMode.Normal);
      won.finishedTimes.value = 5;
      var coins = F.t(new GameCoinsModel(RxRef.a(false)), made<GameCoinsView>("Coins"));
      // The two-argument action ignores whatever refresh passes back.
      finished.refresh(new LevelId(0), won, F.none<AdvancedLevelResult>(), F.some(coins), F.none<uint>(), (_, _) => { });
    }

    [Fact]
    public void theWonCarsButtonIsAsLargeInEveryRound() {
      var finished = finishedScreen<LevelFinishedScreenWithCoins>();
      wonRound(finished);
      wonRound(finished);
      // After two rounds the won car's button must still be scaled 1.9 on each axis, not grown
      // again by the second round.
      Assert.Equal(Vector3.one * 1.9f, finished.GetComponentsInChildren<CarButtonWon>(true).Single().transform.localScale);
    }

    [Fact]
    public void theRCBoxFadedByItsOutroIsShownAgainInTheNextRound() {
      var finished = finishedScreen<LevelFinishedScreenRC>();
      var box = finished.GetComponentsInChildren<WinningBoxRc>(true).Single();
      wonRound(finished);
      // Up to 900 frames for the outro to fade the box background to alpha 0; hiding and showing
      // the screen then lets the next round show it at full alpha.
      runUntil(() => box.background.color.a == 0, 900);
      finished.gameObject.SetActive(false);
      finished.gameObject.SetActive(true);
      wonRound(finished);
      Assert.Equal(1, box.background.color.a);
    }

    /// <summary>
    /// The pony's customize screen with one colour and one tab of four items: the first three are
    /// free, the mane is not.
    /// </summary>
    static PonyCustomizeScreen ponyScreen(bool unlockedAll) {
      var pony = made<PonyCustomizeScreen>("Pony");
      pony.colorTabData = new List<PonyCustomizeScreen.ColorTabData> { new PonyCustomizeScreen.ColorTabData() };
      pony.tabsData = new List<PonyCustomizeScreen.TabData> { new PonyCustomizeScreen.TabData {
        // Four items with no extra names; the order matters, since a test clicks the item at index
        // 3, the mane.
        items = new[] { "wing", "horn", "tail", "mane" }.Select(n => new PonyCustomizeScreen.ItemData { name = n, additionalNames = new string[0] }).ToList()
      } };
      pony.gameObject.SetActive(true);
      // The ads future is never fulfilled and billing is given no SKUs.
      pony.init(RxRef.a(unlockedAll), Future.unfulfilled<LORVARELAds>(),
        TLPIAB.create(AnalyticsTests.noOpAnalytics(), new TLPIAB.AndroidInitData(""), ImmutableArray<string>.Empty));
      return pony;
    }

    [Fact]
    public void aWornItemThatWasNeverUnlockedIsTakenOffByItsClick() {
      var worn = new PonySkin(new List<PonyCustomizeScreen.ColorTabData> { new PonyCustomizeScreen.ColorTabData() });
      // The skin is saved wearing the mane, with 0, before the screen opens, though the mane was
      // never unlocked.
      worn.setItem("mane", 0);
      worn.savePrefs();
      var pony = ponyScreen(false);
      // The fourth child of the items panel is the mane's button.
      click(pony.itemsPanel.Cast<Transform>().ElementAt(3).GetComponent<UIClickForwarder>());
      Assert.False(PonyCustomizeScreen.ponySkin.containsItem("mane", 0));
    }

    [Fact]
    public void randomAfterUnlockingAllCanPutOnAnItemNotUnlockedByItself() {
      var pony = ponyScreen(true);
      // Up to 40 clicks of random; one click that puts on the mane is enough, since each pick may
      // differ.
      Assert.Contains(true, Enumerable.Range(0, 40).Select(_ => {
        click(pony.random);
        return PonyCustomizeScreen.ponySkin.containsItem("mane", 0);
      }));
    }
  }
}
