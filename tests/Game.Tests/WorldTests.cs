/*
 * Tests WorldModel, CarsSkinModel, CarButtonLottery and the ads calls on objects built in code.
 * The car, binding and world helpers build those objects. PlayerPrefs.reload then checks what
 * survives a restart. Purchases go through the billing from BillingTests.startBilling, and
 * OpenIAB.StandIn is reset before each test so owned products do not carry over.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Endless;
using Assets.Code.Models;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Functional;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class WorldTests : EngineTest {
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test.
    /// </summary>
    public WorldTests() => OpenIAB.StandIn.reset();

    internal static CarSprites car(string name) {
      var car = new GameObject(name).AddComponent<CarSprites>();
      // The sku is the lowercased name, so car("Jeep") is matched by the product id "jeep".
      car.iapData.androidSku = name.ToLowerInvariant();
      car.types = new[] { WorldCarType.Car };
      return car;
    }

    internal static WorldBinding binding(string prefix, params CarSprites[] cars) {
      var binding = new GameObject(prefix).AddComponent<WorldBinding>();
      binding.prefix = prefix;
      binding.iapData.androidSku = prefix.ToLowerInvariant();
      binding.cars = cars;
      binding.carSpriteTypes = new[] { WorldCarType.Car };
      return binding;
    }

    /// <summary>
    /// By default this builds world 2 with new billing. Tests that need several models on one
    /// billing pass their own.
    /// </summary>
    internal static WorldModel world(WorldBinding binding, uint worldNr = 2, IPrefStoredPurchaseProvider iab = null) =>
      new WorldModel(
        iab ?? BillingTests.startBilling(), binding, ImmutableArray<CarsSkinModel>.Empty,
        AnalyticsTests.noOpAnalytics(), worldNr
      );

    /// <summary>
    /// Only the win and the time vary between calls; all other fields are fixed.
    /// </summary>
    static LevelCompletedData race(bool won, float time) => new LevelCompletedData(
      won, 0, 0, 0, time, 60, F.none<LevelCompletedAdvancedData>(), 100, F.none<FinishPlace>(),
      EndlessLevel.GameMode.Normal
    );

    [Fact]
    public void aCompletedLevelIsStoredAndReadBackAfterARestart() {
      var forest = binding("Forest");
      var w = world(forest);
      w.levelStarted(new LevelId(0));
      w.levelStarted(new LevelId(0));
      // Level number 1 is level id 0. It is won in 30 and then in 40, so the best time kept is 30.
      w.levelCompleted(new LevelNumber(1), race(true, 30));
      w.levelCompleted(new LevelNumber(1), race(true, 40));
      // The lost race leaves level id 1 with no best time, which reads -1.
      w.levelCompleted(new LevelNumber(2), race(false, 20));

      PlayerPrefs.reload();
      var again = world(forest);
      Assert.Equal(1, again.levelsCompleted.value);
      Assert.Equal(30, again.bestTime(new LevelId(0)));
      Assert.Equal(-1, again.bestTime(new LevelId(1)));
      Assert.Equal(1, again.totalStars.value);
      // Level 1 of Forest was started twice and won twice, and its stored count reads "2".
      Assert.Equal("2", PlayerPrefs.GetString("times|Forest 1"));
    }

    [Fact]
    public void levelsOpenOneAfterAnotherAndTheLastOfTheFirstWorldIsAlwaysOpen() {
      var first = world(binding("Forest"), 1);
      var second = world(binding("Desert"), 2);

      Assert.True(first.canPlayLevel(new LevelId(0)));
      Assert.False(first.canPlayLevel(new LevelId(1)));
      // Level id 5 is open in world 1 but closed in world 2, while id 1 stays closed in both.
      Assert.True(first.canPlayLevel(new LevelId(5)));
      Assert.False(second.canPlayLevel(new LevelId(5)));
      // A lost completion of level 1 does not open id 1; the won completion does.
      second.levelCompleted(new LevelNumber(1), race(false, 10));
      Assert.False(second.canPlayLevel(new LevelId(1)));
      second.levelCompleted(new LevelNumber(1), race(true, 10));
      Assert.True(second.canPlayLevel(new LevelId(1)));
    }

    [Fact]
    public void aPermanentUnlockIsKeptAndATimedOneExpiresAtItsTime() {
      var forest = binding("Forest");
      var desert = binding("Desert");
      var w = world(forest);
      Assert.False(w.isUnlocked.value);
      w.unlockPermanently();
      w.unlockTimed(1);
      Assert.True(w.isUnlockedTimed);
      Frames.run(61);
      // unlockTimed(1) has lapsed by the time Frames.run(61) returns.
      Assert.False(w.isUnlockedTimed);
      world(desert).unlockTimed(DateTime.Now.AddHours(1));

      PlayerPrefs.reload();
      // After the restart, Forest keeps its permanent unlock but not the lapsed timed one.
      // Desert's hour-long timed unlock is still in force.
      Assert.True(world(forest).isUnlocked.value);
      Assert.False(world(forest).isUnlockedTimed);
      Assert.True(world(desert).isUnlockedTimed);
    }

    [Fact]
    public void theWorldsCarsGetTheirPrices() {
      var w = world(binding("Forest", car("Jeep"), car("Truck"), car("Bus"), car("Tractor"), car("Quad")));

      // Only the first car starts unlocked.
      Assert.Equal(new[] { true, false, false, false, false }, w.carsSkinModels.Select(c => c.isUnlocked.value));
      Assert.Equal(new[] { 23, 115, 1150 }, w.carsSkinModels.Skip(1).Take(3).Select(c => c.price));
      Assert.Equal(58, w.carsSkinModels[4].price);
    }

    [Fact]
    public void aCarIsUnlockedByItsPurchaseOrPermanentlyButNotTemporarilyAfterARestart() {
      var iab = BillingTests.startBilling("jeep");
      var jeep = CarsSkinModel.create(iab, car("Jeep"));
      var truck = CarsSkinModel.a(iab, car("Truck"));
      var bus = CarsSkinModel.a(iab, car("Bus"));
      Assert.False(jeep.isUnlocked.value);
      // Marks "jeep" as owned before the purchase, so the purchase completes.
      OpenIAB.StandIn.own("jeep");
      var purchase = iab.purchaseProduct("jeep");
      runUntil(() => purchase.isCompleted);
      truck.unlockPermanently();
      bus.unlockTemporary();
      Assert.True(jeep.isUnlocked.value && truck.isUnlocked.value && bus.isUnlocked.value);

      PlayerPrefs.reload();
      iab = BillingTests.startBilling("jeep");
      Assert.True(CarsSkinModel.a(iab, car("Jeep")).isUnlocked.value);
      Assert.True(CarsSkinModel.a(iab, car("Truck")).isUnlocked.value);
      // The purchase and the permanent unlock survive the reload; the temporary unlock of the Bus
      // does not.
      Assert.False(CarsSkinModel.a(iab, car("Bus")).isUnlocked.value);
    }

    [Fact]
    public void aLotteryCarButtonShowsThePriceUntilTheCarItShowsNowIsUnlocked() {
      var iab = BillingTests.startBilling();
      var jeep = CarsSkinModel.a(iab, car("Jeep"));
      var button = new GameObject("carButton").AddComponent<CarButtonLottery>();
      button.priceTextGO = new GameObject("priceText");
      button.carNameGO = new GameObject("carName");
      button.priceText = button.priceTextGO.AddComponent<Text>();
      button.carName = button.carNameGO.AddComponent<Text>();
      button.setModel(jeep, 23);
      // The button is switched from Jeep to Truck, so it must no longer react to the Jeep.
      button.setModel(CarsSkinModel.a(iab, car("Truck")), 115);

      jeep.unlockPermanently();
      // Unlocking the Jeep leaves the price shown and the name hidden, since the Truck it shows
      // now is still locked.
      Assert.True(button.priceTextGO.activeSelf && !button.carNameGO.activeSelf);
    }

    [Fact]
    public void theAdsSdkInitialisesAndAVideoEndsWithNoReward() {
      var inited = false;
      BeltarixApi.init(() => inited = true);
      // Runs three frames so the init callback can fire.
      Frames.run(3);
      var invoked = false;
      var reported = F.none<BeltarixApi.AdCloseResult>();
      var video = BeltarixApi.showVideo(() => invoked = true, r => reported = F.some(r));
      runUntil(() => video.isCompleted);

      Assert.True(inited && invoked);
      Assert.Equal(BeltarixApi.AdCloseReason.Closed, video.value.get.reason);
      Assert.Equal(video.value.get.reason, reported.get.reason);
      // After the closed video, none is reported as available.
      Assert.False(BeltarixApi.isVideoAvailable());
    }
  }
}
