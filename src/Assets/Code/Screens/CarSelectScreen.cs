using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// The car select screen of this version: a button for each car of the world, the unlocked ones
  /// first, a locked car bought with coins at its price, and the boost upgrade bought with coins.
  /// </summary>
  public class CarSelectScreen : CarSelectScreenBase {
    [SerializeField] CarButton carButton;
    [SerializeField] Transform carGrid;
    [SerializeField] UIClickForwarder upgradeButton;
    [SerializeField] Text upgradePrice;
    [SerializeField] GameObject upgradeMessage;

    /// <summary>Whether the boost was upgraded since the start of the last race read it.</summary>
    public bool boostUpgraded;

    GameCoinsModel gameCoinsModel;

    protected override void init() {
      foreach (var car in world.getSortedCarsSkinModels()) {
        var button = Instantiate(carButton);
        button.transform.SetParent(carGrid, false);
        button.setCar(car.prefab);
        button.gameObject.uiClick().subscribe(_ => {
          _carClick.push(car);
          if (!car.isUnlocked.value) buy(car);
        });
      }
      carButton.gameObject.SetActive(false);
    }

    /// <summary>A locked car is offered at its price; it is bought when the player agrees and has the coins.</summary>
    void buy(CarsSkinModel car) =>
      dialogFactory.createQuestion($"Buy {car.iapData.defaultLanguageListing.title} for {car.price} coins?").onComplete(yes => {
        if (yes && !car.buy(gameCoinsModel)) dialogFactory.createShortInfo("You need more coins for this car.");
      });

    /// <summary>
    /// The upgrade button buys the next level of the speed boost; the message that asks for it
    /// shows while forceUpgrade is on.
    /// </summary>
    public void initBoosts(
      Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels, DialogFactory dialogFactory,
      GameCoinsModel gameCoinsModel, IRxVal<bool> forceUpgrade
    ) {
      this.gameCoinsModel = gameCoinsModel;
      var boost = boostModels[DrasatorPlayUI.BoostType.BOOST];
      boost.level.subscribeWhileAlive(this, _ => upgradePrice.text = boost.priceForNextUpgrade().ToString());
      forceUpgrade.subscribeWhileAlive(this, upgradeMessage.SetActive);
      upgradeButton.onClick.subscribe(_ => {
        if (boost.upgrade(gameCoinsModel)) boostUpgraded = true;
        else dialogFactory.createShortInfo("You need more coins for this upgrade.");
      });
    }
  }
}
