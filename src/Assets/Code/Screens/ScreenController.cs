/*
 * Drives navigation between screens. The constructor initializes every bound screen with shared
 * services and one event subject, starts on the loading screen and checks Escape every frame.
 * Forward changes push the previous screen and its intent onto a history stack when the old screen
 * allows it, while back and backTo pop that stack without pushing. A back request passes through
 * modal dialogs, registered extra handlers and the active screen before it pops history or quits
 * the application. Each change reports a screen view and updates the shared background.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using static Assets.Code.Screens.PlayUI.DrasatorPlayUI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Equality compares both screen and intent, so backTo stops only on an entry whose intent also
  /// matches.
  /// </summary>
  public struct ScreenChangeData : IEquatable<ScreenChangeData> {
    public readonly Screen screen;
    public readonly IScreenChangeIntent intent;

    public ScreenChangeData(Screen screen, IScreenChangeIntent intent) {
      this.screen = screen;
      this.intent = intent;
    }

    public override string ToString() => $"{nameof(ScreenChangeData)}[{screen}, {intent}]";

    public bool Equals(ScreenChangeData other) {
      return Equals(screen, other.screen) && Equals(intent, other.intent);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is ScreenChangeData && Equals((ScreenChangeData)obj);
    }

    /// <summary>
    /// Null parts hash as 0, and multiplying by 397 keeps the hashes of swapped screen and intent
    /// from coinciding.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        return ((screen != null ? screen.GetHashCode() : 0) * 397) ^ (intent != null ? intent.GetHashCode() : 0);
      }
    }

    public static bool operator ==(ScreenChangeData left, ScreenChangeData right) {
      return left.Equals(right);
    }

    public static bool operator !=(ScreenChangeData left, ScreenChangeData right) {
      return !left.Equals(right);
    }
  }

  public class ScreenController {
    private readonly ScreensBinding binding;
    private readonly Stack<ScreenChangeData> history = new Stack<ScreenChangeData>();
    private readonly IRxRef<ScreenChangeData> _active;
    /// <summary>
    /// Checked in registration order on back; the first one that returns true consumes the press.
    /// </summary>
    private readonly List<Fn<bool>> additionalBackHandlingFunctions = new List<Fn<bool>>();
    public IRxVal<ScreenChangeData> activeWithChangeData => _active;
    public readonly IRxVal<Screen> active;
    public readonly Subject<ScreenEvent> eventStream;
    private readonly LORVARELAnalytics analytics;
    public readonly Action setAdInvokedToTrue;

    /// <summary>
    /// Reset on every screen change; setAdInvokedToTrue sets it for the current screen only.
    /// </summary>
    public bool adShownFromCurrentScreen { get; private set; } = false;

    public ScreenController(ScreensBinding binding, IRxVal<WorldModel> selectedWorld, LORVARELAnalytics analytics,
      GameConfigBase gameConfig, IRxRef<BoostType> boostType, Act<MonoBehaviour> screenAction, DialogFactory dialogFactory) {
      this.binding = binding;
      this.analytics = analytics;
      setAdInvokedToTrue = () => this.adShownFromCurrentScreen = true;

      var eventStream = new Subject<ScreenEvent>();
      this.eventStream = eventStream;
      foreach (var screen in binding.allScreens) {
        screen.init(selectedWorld, eventStream, analytics, gameConfig, boostType, screenAction, dialogFactory);
      }

      // The loading screen is the first active entry and is not pushed, so history starts empty.
      _active = new RxRef<ScreenChangeData>(new ScreenChangeData(binding.loading, DefaultIntent.instance));
      active = _active.map(a => a.screen);

      // Report first screen
      analytics.report(new AE_ScreenView(active.value.analyticsScreenName));
      active.value.gameObject.SetActive(true);

      refresh();
      ASync.EveryFrame(update);
    }

    public void subscribeBackCheck(Fn<bool> additionalBackCheck) {
      additionalBackHandlingFunctions.Add(additionalBackCheck);
    }

    private bool update() {
      if (Input.GetKeyDown(KeyCode.Escape)) {
        back();
      }
      return true;
    }

    /// <summary>
    /// Order matters: an open modal dialog gets the press first, then the extra handlers, then the
    /// active screen; realBack runs only if none of them handles it.
    /// </summary>
    public void back() {
      if (ModalDialog.handleBack()) return;

      foreach (var func in additionalBackHandlingFunctions) {
        if (func()) return;
      }

      if (!_active.value.screen.handleBack()) {
        realBack();
      }
    }

    /// <summary>
    /// With empty history the press quits the application.
    /// </summary>
    private void realBack() {
      if (history.Count > 0) {
        changeScreen(history.Pop(), true);
      }
      else {
        // Just quit.
        Application.Quit();
      }
    }

    public void backTo(Screen screen, IScreenChangeIntent intent = null) => backTo(new ScreenChangeData(screen, intent ?? DefaultIntent.instance));

    /// <summary>
    /// Pops and switches one entry at a time until the active data equals the target. If no entry
    /// matches, history is emptied and the screen from the oldest entry stays active.
    /// </summary>
    public void backTo(ScreenChangeData data) {
      while (history.Count > 0 && _active.value != data) {
        changeScreen(history.Pop(), true);
      }
    }

    /// <summary>
    /// A null intent becomes DefaultIntent.instance, so calls made without an intent compare equal
    /// in backTo.
    /// </summary>
    public void changeScreen(Screen screen, IScreenChangeIntent intent = null) => changeScreen(new ScreenChangeData(screen, intent ?? DefaultIntent.instance));

    public void changeScreen(ScreenChangeData data) => changeScreen(data, false);

    private void changeScreen(ScreenChangeData data, bool skipHistory) {
      // Make sure this screen is not already in history. If it is, there's some problem with a back behavior or with
      // screens calling change screen on themselves instead of going back.
      foreach (var h in history) {
        // A duplicate is only logged; the change still goes ahead.
        if (h.screen == data.screen) {
          Log.error($"Screen [{data}] already exists in history [{history.asString()}]");
          break;
        }
      }

      // The old screen is disabled before the new one is enabled. It is pushed only when its
      // disable returns true and this is not a back step, and back steps pop instead, so history
      // never grows while going back.
      var oldData = _active.value;
      var oldScreen = oldData.screen;
      var screen = data.screen;

      // Only disable part of the navigation that we used in this step (i.e. we might do animations out)
      if (oldScreen.disable(screen) && !skipHistory)
        history.Push(oldData);

      // on screen change, reset bool value.
      this.adShownFromCurrentScreen = false;

      // Enable new part of the navigation (will do animations in)
      _active.value = data;
      // _active has already changed here, so its subscribers react before the view is reported and
      // before the new screen's enable runs.
      analytics.report(new AE_ScreenView(screen.analyticsScreenName));
      screen.enable(data.intent);
      refresh();
    }

    private void refresh() {
      binding.background.SetActive(_active.value.screen.useBackground);
    }
  }
}
