/*
 * Tests the models for coins, fuel and boost upgrades, each of which keeps its state in
 * PlayerPrefs and is checked again by a new model after the prefs are reloaded. Fuel refills by
 * real time, so that test sleeps between checks and steps frames for the refill to show.
 */
using System.Threading;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class ModelsTests : EngineTest {
    static GameCoinsModel coins() => new GameCoinsModel(RxRef.a(false));

    [Fact]
    public void coinsAreSpentAndEarnedAndKeptAcrossARestart() {
      var wallet = coins();
      wallet.coins = 500;
      wallet.coins -= 300;
      // savedCoins is added to the coins, but the shown rx value stays 200 until refreshView,
      // which then reads 300.
      wallet.savedCoins += 100;
      Assert.Equal(200, wallet.rx.value);
      wallet.refreshView();
      Assert.Equal(300, wallet.rx.value);

      PlayerPrefs.reload();
      Assert.Equal(300, coins().coins);
    }

    [Fact]
    public void fuelIsSpentPerRaceAndComesBackOneUnitAPeriodUpToTheMaximumAcrossARestart() {
      // A maximum of 3 fuel, with one unit coming back every 1000 ms.
      var settings = new AdvancedSettings(3, new Duration(1000), false);
      var fuel = new AdvancedGameModel(settings);
      Assert.Equal(3, fuel.currentFuel.value);
      // Four races on three units: the fourth use leaves the fuel at 0, not below it.
      for (var race = 0; race < 4; race++) fuel.useFuel();
      Assert.Equal(0, fuel.currentFuel.value);

      PlayerPrefs.reload();
      // 2.3 seconds after emptying, a new model counts two whole periods and starts at 2; the
      // extra 0.3 seconds is margin.
      Thread.Sleep(2300);
      fuel = new AdvancedGameModel(settings);
      Assert.Equal(2, fuel.currentFuel.value);
      Thread.Sleep(1000);
      // One more second makes the third unit due, and 61 frames let the model's frame updates add
      // it.
      Frames.run(61);
      Assert.Equal(3, fuel.currentFuel.value);
      // At the maximum of 3, neither gotFuel nor a full refill after clearEnergy takes the fuel
      // above 3.
      fuel.gotFuel();
      Assert.Equal(3, fuel.currentFuel.value);
      fuel.clearEnergy();
      fuel.fullRefill();
      Assert.Equal(3, fuel.currentFuel.value);
    }

    [Fact]
    public void aBoostUpgradeCostsItsPriceAndFailsWithTooFewCoins() {
      var wallet = coins();
      wallet.coins = 500;
      var boost = new DrasatorBoostModel(DrasatorPlayUI.BoostType.BOOST, RxRef.a(true));
      // The first upgrade costs 300 and the next 600; with 200 coins left the second upgrade fails
      // and takes nothing.
      Assert.Equal(300, boost.priceForNextUpgrade());

      Assert.True(boost.upgrade(wallet));
      Assert.Equal(200, wallet.coins);
      Assert.Equal(600, boost.priceForNextUpgrade());
      Assert.False(boost.upgrade(wallet));
      Assert.Equal(200, wallet.coins);

      PlayerPrefs.reload();
      // A new model reads the level reached, 1, back from the prefs.
      Assert.Equal(1, new DrasatorBoostModel(DrasatorPlayUI.BoostType.BOOST, RxRef.a(true)).level.value);
    }
  }
}
