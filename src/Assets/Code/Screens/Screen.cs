/*
 * Base behaviour for game screens: ScreenController calls the public init once with shared
 * services, and that call also derives an analytics name and an optional enum value from the
 * concrete type's name before running the overridable init hook. enable and disable switch the
 * game object on and off. The return value of disable(Screen) tells the controller whether to
 * record the screen in history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using static Assets.Code.Screens.PlayUI.DrasatorPlayUI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public abstract class Screen : MonoBehaviour {
    /// <summary>
    /// ScreenController.refresh reads this to switch the shared background object on or off.
    /// </summary>
    public virtual bool useBackground => true;
    public virtual bool recordInHistory => true;

    protected IRxVal<WorldModel> selectedWorld;
    protected com.beltelor.TLPLib.Reactive.IObserver<Events.ScreenEvent> eventStream;
    protected LORVARELAnalytics analytics;
    protected GameConfigBase gameConfig;
    [NonSerialized] public IRxRef<BoostType> boostType;

    protected Act<MonoBehaviour> screenAction;
    protected DialogFactory dialogFactory;

    public virtual void enable(IScreenChangeIntent intent) {
      gameObject.SetActive(true);
      tick();
    }

    public virtual void disable() => gameObject.SetActive(false);
    public virtual void tick() { }

    /// <summary>
    /// The default hook runs the shared screen action on this screen; an override that does not
    /// call base.init skips it.
    /// </summary>
    protected virtual void init() => screenAction(this);

    // Return true if this screen should be recorded in history, otherwise false
    public virtual bool disable(Screen newScreen) {
      disable();
      return recordInHistory;
    }

    public string baseScreenName { get; protected set; }
    public Option<ScreensEnum> screenType { get; private set; }
    protected string nameSuffix = string.Empty;

    /// <summary>
    /// Example: a type named MainMenuScreen becomes MainMenu, then Main Menu. Replace removes every
    /// occurrence of Screen in the type name, not only a suffix.
    /// </summary>
    public void init(IRxVal<WorldModel> selectedWorld, com.beltelor.TLPLib.Reactive.IObserver<Events.ScreenEvent> eventStream, LORVARELAnalytics analytics,
      GameConfigBase gameConfig, IRxRef<BoostType> boostType, Act<MonoBehaviour> screenAction, DialogFactory dialogFactory) {
      // figure out screen name. <- basically make the analyticsScreenName property.
      var typeName = GetType().Name.Replace("Screen", "");
      // put a space between all capitalized words for the Analytics.
      baseScreenName = Regex.Replace(typeName, "([a-z])([A-Z])", "$1 $2");

      // Empty when parsing the spaced name yields nothing, and then isScreenNameInList always
      // returns false.
      this.screenType = baseScreenName.parseScreensEnum();
      this.analytics = analytics;
      this.selectedWorld = selectedWorld;
      this.eventStream = eventStream;
      this.gameConfig = gameConfig;
      this.boostType = boostType;
      this.screenAction = screenAction;
      this.dialogFactory = dialogFactory;
      // Runs last, so overrides already see every injected field.
      init();
    }

    /// <summary>
    /// Example: base name Main Menu with suffix Shop reports Main Menu Shop, while an empty suffix
    /// adds nothing.
    /// </summary>
    public string analyticsScreenName {
      get {
        var totalName = baseScreenName;
        if (this.nameSuffix != string.Empty)
          totalName += " " + this.nameSuffix;
        return totalName;
      }
    }

    public override string ToString() => $"Screen[{analyticsScreenName}]";

    // Return true if you handled the back button.
    public virtual bool handleBack() => false;

    /// <summary>
    /// The loop runs at most once over the optional value; an unset screen type is never in any
    /// list.
    /// </summary>
    public bool isScreenNameInList<C>(C list) where C: IEnumerable<ScreensEnum> {
      foreach (var enum_ in screenType) {
        return list.Contains(enum_);
      }

      return false;
    }
  }
}
