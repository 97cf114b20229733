// The content of the build's scenes, made in code: the scene and prefab files are engine assets that
// this source does not have. The loader scene holds the Loader; the main scene holds Main with its
// screens, and the game's data with its worlds, cars, purchases, coin packs and missions. Art is
// blank; what a job does not need to see is filled by Blank.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Daily;
using Assets.Code.Endless;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.UI;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;
using UnityEngine.SceneManagement;
using static Assets.Code.Endless.PlayerMissions;
using Screen = Assets.Code.Screens.Screen;

namespace Player {
  public static class Scenes {
    public const string main = "Main";
    public const int worlds = 6;

    /// <summary>The build's scenes in their order, and what each holds.</summary>
    public static void addToBuild() {
      SceneManager.addToBuild(SRScenes.Loader.name, loader);
      SceneManager.addToBuild(SRScenes.Empty.name, null);
      SceneManager.addToBuild(main, mainScene);
    }

    /// <summary>Objects are made under an inactive root and wake together once all is set, as a scene's do.</summary>
    static void scene(string name, Action<Transform> content) {
      var root = new GameObject(name, typeof(RectTransform));
      root.SetActive(false);
      Blank.prefabs = new GameObject("Prefabs").transform;
      Blank.prefabs.gameObject.SetActive(false);
      content(root.transform);
      root.SetActive(true);
    }

    static void loader() => scene("Loader", root => Blank.make<Loader>("Loader", root, l => {
      Blank.set(l, "mainScene.sceneName", main);
      Blank.set(l, "texts.startInitialization", "Starting");
      Blank.set(l, "texts.loadingMainScene", "Loading");
      Blank.set(l, "texts.loaded", "Loaded");
    }));

    static void mainScene() => scene(main, root => hideShown(Blank.make<Main>("Main", root, m => {
      m.gameData = gameData();
      m.screens = Blank.make<ScreensBinding>("screens", root, s => {
        s.jaltavanPromoAnimation = Blank.prefab<JaltavanPromoAnimationHelper>("jaltavanPromoAnimation");
        s.worldSelect = Blank.make<WorldSelectScreen>("worldSelect", s.transform, w => {
          var grid = Blank.make<Transform>("grid", w.transform);
          Blank.set(w, "grid", grid.gameObject);
          // The world's name is on its button.
          Blank.set(w, "button", Blank.make<WorldButton>("world", grid, b => {
            var click = Blank.make<UIClickForwarder>("worldClick", b.transform);
            Blank.set(b, "worldClick", click);
            Blank.set(b, "label", Blank.make<Text>("label", click.transform));
          }));
          var popup = Blank.make<BuyWorldPopUpBinding>("buyWorldPopUp", w.transform);
          popup.gameObject.SetActive(false);
          Blank.set(w, "buyWorldPopUp", popup);
        });
      });
      m.audioBinding = Blank.prefab<AudioBinding>("audioBinding");
      m.splashGo = Blank.prefab<Transform>("splash").gameObject;
      m.smokeGo = Blank.prefab<Transform>("smoke").gameObject;
    })));

    /// <summary>What the scene keeps hidden until the code shows it: the screens and the popups.</summary>
    static void hideShown(Main m) {
      foreach (var s in m.screens.GetComponentsInChildren<Screen>(true)) s.gameObject.SetActive(false);
      m.screens.missionPopup.gameObject.SetActive(false);
    }

    static DataForGameTypeDrasator gameData() {
      var data = ScriptableObject.CreateInstance<DataForGameTypeDrasator>();
      var cars = new[] { car("Red car"), car("Blue car") };
      var levelSelect = Blank.prefab<LevelSelectScreenDrasator>("levelSelect", s =>
        s.levelSelectPanel = Blank.make<LevelSelectPanelGrid>("levelSelectPanel", s.transform));
      var carSelect = Blank.prefab<CarSelectScreen>("carSelect");
      var levelFinished = Blank.prefab<LevelFinishedScreenDrasator>("levelFinished");
      var playUI = Blank.prefab<DrasatorPlayUI>("playUI");
      var carPhysics = Blank.prefab<Car>("car");
      data.worlds = Enumerable.Range(1, worlds).Select(nr => (WorldBinding)Blank.prefab<WorldBindingDrasator>($"World {nr}", w => {
        w.prefix = $"Drasator World {nr}";
        w.iapData = iap($"world_{nr}", w.prefix, 199);
        w.cars = cars;
        w.levelSelectScreenPrefab = levelSelect;
        w.carSelectScreenPrefab = carSelect;
        w.levelFinishedScreenPrefab = levelFinished;
        w.playUIPrefab = playUI;
        w.carPhysics = carPhysics;
      })).ToArray();
      data.gamePrefabs = Blank.prefab<GamePrefabs>("gamePrefabs", g => g.dialogPrefab = Blank.prefab<DialogBinding>("dialog", d => {
        foreach (var (button, name) in new[] { (d.leftButton, "leftButton"), (d.rightButton, "rightButton") }) {
          button.click = Blank.make<UIClickForwarder>(name, d.transform);
          button.label = Blank.make<Text>("label", button.click.transform);
        }
      }));
      data.gameIAPs.fullGame = iap("full_game", "Full game", 499);
      data.gameIAPs.noAds = iap("no_ads", "No ads", 299);
      data.refillFuel = iap("refill_fuel", "Fuel", 99, true);
      data.currencyModule = Blank.prefab<CurrencyModule>("currencyModule", c => {
        c.buyCoins = new[] { coins("coins_1", 500, 0, 99), coins("coins_2", 1500, 300, 299) }.ToList();
        c.dailyRewards = Blank.make<DailyRewards>("dailyRewards", c.transform, d => {
          d.bindings = Blank.make<DailyRewardBinding>("day", d.transform, b => b.coinRewardTiers = tiers(b.transform));
          d.bindings.gameObject.SetActive(false);
        });
      });
      Blank.set(data.playerMissions, "missionFunnel", new[] {
        mission(MissionType.CollectCoins, 30, 50), mission(MissionType.CompleteHighestLevel, 0, 100)
      });
      Blank.set(data.playerMissions, "missions", new[] {
        mission(MissionType.CollectCoins, 60, 80), mission(MissionType.CompleteLevelInXSeconds, 60, 100),
        mission(MissionType.CompleteHighestLevel, 0, 150)
      });
      Blank.fill(data, Blank.prefabs);
      return data;
    }

    /// <summary>The art of the coin piles, smallest first.</summary>
    static List<GameObject> tiers(Transform parent) =>
      Enumerable.Range(1, 4).Select(i => {
        var tier = Blank.make<Transform>($"coins {i}", parent).gameObject;
        tier.SetActive(false);
        return tier;
      }).ToList();

    static CarSprites car(string name) => Blank.prefab<CarSprites>(name, c => {
      c.iapData = iap(name.ToLowerInvariant().Replace(' ', '_'), name, 99);
      c.types = new[] { WorldCarType.Car };
    });

    static IAP iap(string sku, string title, int priceEuroCents, bool consumable = false) =>
      Blank.set(new IAP {
        androidSku = sku, priceEuroCents = priceEuroCents,
        defaultLanguageListing = new IAPListing { title = title, description = title }
      }, "_consumable", consumable);

    static IAPWithAmountAndExtraAmount coins(string sku, int amount, int extra, int priceEuroCents) {
      var pack = new IAPWithAmountAndExtraAmount {
        androidSku = sku, priceEuroCents = priceEuroCents,
        defaultLanguageListing = new IAPListing { title = $"{amount} coins", description = $"{amount} coins" }
      };
      Blank.set(pack, "_consumable", true);
      Blank.set(pack, "_amount", amount);
      return Blank.set(pack, "_extraAmount", extra);
    }

    static MissionDataEditor mission(MissionType type, int goal, uint reward) =>
      new MissionDataEditor { type = type, goal = goal, reward = reward };
  }
}
