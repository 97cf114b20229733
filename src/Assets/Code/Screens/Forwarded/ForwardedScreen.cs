/*
 * Holds the services a screen needs and hands the world model to every IScreenElement beneath it.
 * The public init stores the six dependencies, then calls the overridable parameterless init so a
 * subclass can set up with them, then initializes the child elements. handleBack returns false
 * unless a subclass overrides it.
 */
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.Forwarded {
  public class ForwardedScreen : UIBehaviour {
    protected WorldModel world;
    protected IObserver< ScreenEvent > eventStream;
    protected LORVARELAnalytics analytics;
    protected GameConfigBase gameConfig;
    protected IRxRef< DrasatorPlayUI.BoostType > boostType;
    protected DialogFactory dialogFactory;
    /// <summary>
    /// Static buffer shared by all instances. It is cleared after each use so that it keeps no
    /// element references between calls.
    /// </summary>
    static readonly List< IScreenElement > list = new List<IScreenElement>();

    protected virtual void init() {}

    public void init(
      WorldModel world, IObserver< ScreenEvent > eventStream,
      LORVARELAnalytics analytics, GameConfigBase gameConfig,
      IRxRef< DrasatorPlayUI.BoostType > boostType, DialogFactory dialogFactory
    ) {
      this.world = world;
      this.eventStream = eventStream;
      this.analytics = analytics;
      this.gameConfig = gameConfig;
      this.boostType = boostType;
      this.dialogFactory = dialogFactory;
      // The subclass hook runs after every field is set but before the child elements are
      // initialized.
      init();

      // Passing true also collects elements on inactive children.
      GetComponentsInChildren(true, list);
      foreach (var screenElement in list)
        screenElement.init(world);
      list.Clear();
    }

    public virtual bool handleBack() { return false; }
  }
}
