using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  /// <summary>
  /// The shop, opened over the menus or the race: a tab of coin packs and a tab of energy refills,
  /// bought or for a video. Buying goes through the screen events; a bought pack is shown on the
  /// acquired panel until the player goes on.
  /// </summary>
  public class ShopScreen : Screen {
    public BuyCoinsDialogBinding buyCoinsTab;
    public BuyEnergyDialogBinding buyEnergyTab;
    [SerializeField] TabButton coinsTabButton, energyTabButton;
    [SerializeField] UIClickForwarder closeButton;
    [SerializeField] GameObject noAdsOffer;
    [SerializeField] GameObject coinsAcquiredPanel;
    [SerializeField] Text coinsAcquiredAmount;
    [SerializeField] UIClickForwarder coinsAcquiredContinue;
    [SerializeField] float coinsAcquiredSeconds = 1;

    IScreenChangeIntent openedWith = DefaultIntent.instance;

    public List<BuyCoinsButton> buyCoinsButtons => buyCoinsTab.buyCoinsButtons;

    /// <summary>A full tank can't be refilled: its refill buttons show off and say so.</summary>
    public ShopScreen init(AdvancedGameModel fuel, DialogFactory dialogFactory) {
      coinsTabButton.clickForwarder.onClick.subscribe(_ => showTab(ScreenEventOpenShop.Tab.Coins));
      energyTabButton.clickForwarder.onClick.subscribe(_ => showTab(ScreenEventOpenShop.Tab.Energy));
      closeButton.onClick.subscribe(_ => eventStream.push(ScreenEventBackClicked.once));

      fuel.currentFuel.subscribeWhileAlive(this, f => {
        buyEnergyTab.buyRefill.selected = buyEnergyTab.watchVideo.selected = f < fuel.maxFuel;
      });
      void refill(ScreenEventRefillClicked.Mode mode) {
        if (fuel.currentFuel.value >= fuel.maxFuel) dialogFactory.createShortInfo("Your fuel tank is full!");
        else eventStream.push(new ScreenEventRefillClicked(mode));
      }
      buyEnergyTab.buyRefill.clickForwarder.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.Buy));
      buyEnergyTab.buyButton.button.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.Buy));
      buyEnergyTab.watchVideo.clickForwarder.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.WatchAd));

      coinsAcquiredPanel.SetActive(false);
      showTab(ScreenEventOpenShop.Tab.Coins);
      return this;
    }

    public void showTab(ScreenEventOpenShop.Tab tab) {
      var coins = tab == ScreenEventOpenShop.Tab.Coins;
      coinsTabButton.selected = coins;
      energyTabButton.selected = !coins;
      buyCoinsTab.gameObject.SetActive(coins);
      buyEnergyTab.gameObject.SetActive(!coins);
    }

    /// <summary>Once ads are turned off for good, the shop stops offering it.</summary>
    public void disableNoAds() => noAdsOffer.SetActive(false);

    public override void enable(IScreenChangeIntent intent) {
      openedWith = intent;
      base.enable(intent);
    }

    /// <summary>
    /// Shows the coins bought; completes once they have been shown, with a future of what the
    /// shop was opened for that completes when the player goes on.
    /// </summary>
    public Future<Future<IScreenChangeIntent>> coinsAcquired(int amount) {
      coinsAcquiredAmount.text = amount.ToString();
      coinsAcquiredPanel.SetActive(true);
      var goOn = Future<IScreenChangeIntent>.async(p =>
        coinsAcquiredContinue.onClick.subscribeForOneEvent(_ => {
          coinsAcquiredPanel.SetActive(false);
          p.complete(openedWith);
        })
      );
      return Future<Future<IScreenChangeIntent>>.async(p =>
        ASync.WithDelay(coinsAcquiredSeconds, () => p.complete(goOn), this)
      );
    }
  }
}
