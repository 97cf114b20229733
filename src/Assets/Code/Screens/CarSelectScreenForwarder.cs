/*
 * Forwards car clicks from whichever car-select screen the current world binds, and hands boost
 * dependencies to that screen. initBoosts only stores its arguments, and initScreen reads those
 * fields at the moment it runs, so values set after a screen was initialised don't reach it.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Application = UnityEngine.Application;

namespace Assets.Code.Screens {
  public class CarSelectScreenForwarder : ScreenForwarder<CarSelectScreenBase> {
    /// <summary>
    /// The subject belongs to the forwarder rather than to any screen, so carClick subscribers keep
    /// receiving clicks as each new screen's clicks are pushed into it.
    /// </summary>
    readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();
    public Observable<CarsSkinModel> carClick { get { return _carClick; } }

    public Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;

    DialogFactory dialogFactory;
    GameCoinsModel gameCoinsModel;
    string[] worldNames;
    IRxVal<bool> forceUpgrade;

    protected override string screenName { get { return "Car Select"; } }

    protected override ISubscription initScreen() {
      // F.opt yields the screen only when it is the concrete CarSelectScreen, so other
      // CarSelectScreenBase subclasses get no boost setup but still forward clicks below.
      foreach (var screen in F.opt(currentScreen as CarSelectScreen))
        screen.initBoosts(boostModels, dialogFactory, gameCoinsModel, forceUpgrade);
      // The subscription is handed back to the base class rather than kept here.
      return currentScreen.carClick.subscribe(_carClick.push);
    }

    protected override CarSelectScreenBase getScreen(WorldModel world) {
      // Each world's binding supplies its own screen prefab.
      return world.binding.carSelectScreenPrefab;
    }

    public void initBoosts(Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels, DialogFactory dialogFactory, GameCoinsModel gameCoinsModel, string[] worldNames, IRxVal<bool> forceUpgrade) {
      this.boostModels = boostModels;
      this.dialogFactory = dialogFactory;
      this.gameCoinsModel = gameCoinsModel;
      this.worldNames = worldNames;
      this.forceUpgrade = forceUpgrade;
    }
  }
}
