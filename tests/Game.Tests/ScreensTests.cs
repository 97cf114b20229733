using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Screen = Assets.Code.Screens.Screen;
using static Assets.Code.Screens.PlayUI.DrasatorPlayUI;

namespace Game.Tests {
  public class ScreensTests : EngineTest {
    class MenuScreen : Screen { }

    static T part<T>(string name, Transform parent) where T : Component {
      var go = new GameObject(name, typeof(RectTransform));
      go.transform.SetParent(parent, false);
      return go.AddComponent<T>();
    }

    static DialogFactory dialogs() {
      var prefab = part<DialogBinding>("Dialog", null);
      prefab.text = part<Text>("Text", prefab.transform);
      foreach (var button in new[] { prefab.leftButton, prefab.rightButton }) {
        button.click = part<UIClickForwarder>("Button", prefab.transform);
        button.label = part<Text>("Label", button.click.transform);
        button.image = part<Image>("Image", button.click.transform);
      }
      prefab.closeButton = part<UIClickForwarder>("Close", prefab.transform);
      prefab.input = part<InputField>("Input", prefab.transform);
      prefab.inputPlaceholder = part<Text>("Placeholder", prefab.transform);
      return new DialogFactory((RectTransform) new GameObject("Canvas", typeof(RectTransform)).transform, prefab);
    }

    static void click(UIClickForwarder button) => button.OnPointerClick(new PointerEventData());

    static DialogBinding openDialog() =>
      Object.FindObjectsOfType<DialogBinding>().Single(d => d.gameObject.activeInHierarchy && d.transform.parent != null);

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
      Assert.False(start.gameObject.activeSelf);

      Input.setKey(KeyCode.Escape, true);
      Frames.run();
      Input.setKey(KeyCode.Escape, false);
      Assert.Same(start, sc.active.value);
      Assert.True(start.gameObject.activeSelf && !worlds.gameObject.activeSelf);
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
      Assert.Equal("Yes", dialog.leftButton.label.text);
      click(dialog.leftButton.click);
      Assert.True(yes.value.get);
      Assert.False(dialog.gameObject.activeSelf);

      var no = factory.createQuestion("Leave the race?");
      click(openDialog().rightButton.click);
      Assert.False(no.value.get);

      var unanswered = factory.createQuestion("Leave the race?");
      sc.back();
      Assert.Same(worlds, sc.active.value);
      Assert.False(unanswered.value.isSome);
      Assert.DoesNotContain(Object.FindObjectsOfType<DialogBinding>(), d => d.gameObject.activeInHierarchy && d.transform.parent != null);
    }
  }
}
