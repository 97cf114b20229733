// The content of the build's scenes, made in code: the scene and prefab files are engine assets that
// this source does not have. The loader scene holds the Loader; the main scene holds Main with its
// screens, and the game's data with its worlds, cars, purchases, coin packs and missions. Art is
// blank; what a job does not need to see is filled by Blank.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Bindings;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Endless;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.UI;
using Assets.Code.Utils;
using DG.Tweening;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;
using UnityEngine.SceneManagement;
using static Assets.Code.Endless.PlayerMissions;
using Object = UnityEngine.Object;
using Screen = Assets.Code.Screens.Screen;

namespace Player {
  public static class Scenes {
    public const string main = "Main";
    public const int worlds = 6, levels = 6;

    /// <summary>The build's scenes in their order, and what each holds.</summary>
    public static void addToBuild() {
      SceneManager.addToBuild(SRScenes.Loader.name, loader);
      SceneManager.addToBuild(SRScenes.Empty.name, null);
      SceneManager.addToBuild(main, mainScene);
      for (var world = 1; world <= worlds; world++)
        for (var level = 1; level <= levels; level++)
          SceneManager.addToBuild($"Drasator World {world} {level}", Scenes.level);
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

    static void mainScene() => scene(main, root => {
      hideShown(Blank.make<Main>("Main", root, m => {
        m.gameData = gameData();
        m.screens = Blank.make<ScreensBinding>("screens", root, s => {
          s.jaltavanPromoAnimation = Blank.prefab<JaltavanPromoAnimationHelper>("jaltavanPromoAnimation");
          // The redeem button and its field are in the redeem row.
          s.settings = Blank.make<SettingsScreen>("settings", s.transform, st => {
            var line = Blank.make<Transform>("redeemCodeLine", st.transform);
            Blank.set(st, "redeemCodeLine", line.gameObject);
            st.redeemCode = Blank.make<UIClickForwarder>("redeemCode", line);
            st.redeemField = Blank.make<InputField>("redeemField", line);
          });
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
      }));
      // The main scene's objects stay while the levels' scenes come and go, and so do the prefabs,
      // which are assets.
      Object.DontDestroyOnLoad(root);
      Object.DontDestroyOnLoad(Blank.prefabs);
    });

    /// <summary>
    /// A level: where the car starts, the finish, a trigger that kills the car, three coins, and
    /// the track of one blank piece for each level and for the endless race.
    /// </summary>
    static void level() => scene("Level", root => {
      Blank.fill(root.gameObject.AddComponent<Level>(), root);
      Blank.make<Transform>("Start Position", root);
      trigger("Finish", root).tag = BaseCar.FINISH_TAG;
      trigger("Die", root).gameObject.AddComponent<DieOnTrigger>();
      for (var i = 1; i <= 3; i++) trigger($"coin {i}", root).tag = "coin";
      var piece = Blank.prefab<EndlessLevelPart>("piece");
      Blank.make<EndlessLevel>("Track", root, e => {
        Blank.set(e, "levels", Enumerable.Repeat(new EndlessLevel.LevelParts { parts = new[] { piece } }, levels).ToArray());
        Blank.set(e, "endlessParts", new[] { piece });
      });
    });

    static Collider2D trigger(string name, Transform parent) {
      var c = Blank.make<Collider2D>(name, parent);
      c.isTrigger = true;
      return c;
    }

    /// <summary>What the scene keeps hidden until the code shows it: the screens and the popups.</summary>
    static void hideShown(Main m) {
      foreach (var s in m.screens.GetComponentsInChildren<Screen>(true)) s.gameObject.SetActive(false);
      m.screens.missionPopup.gameObject.SetActive(false);
    }

    static DataForGameTypeDrasator gameData() {
      var data = ScriptableObject.CreateInstance<DataForGameTypeDrasator>();
      var cars = new[] { car("Red car"), car("Blue car") };
      var levelSelect = Blank.prefab<LevelSelectScreenDrasator>("levelSelect", s => {
        s.levelSelectPanel = Blank.make<LevelSelectPanelGrid>("levelSelectPanel", s.transform);
        // The world's stars.
        element("WorldTotalStars", "stars", s.transform);
      });
      var carSelect = Blank.prefab<CarSelectScreen>("carSelect");
      // What a won race shows, and what a lost one does.
      var levelFinished = Blank.prefab<LevelFinishedScreenDrasator>("levelFinished", f => {
        var won = Blank.make<Transform>("wonGO", f.transform);
        var lost = Blank.make<Transform>("lostGO", f.transform);
        Blank.set(f, "wonGO", won.gameObject);
        Blank.set(f, "lostGO", lost.gameObject);
        Blank.set(f, "levelFinishText", Blank.make<Text>("levelFinishText", won));
        Blank.set(f, "levelFailedText", Blank.make<Text>("levelFailedText", lost));
        foreach (var button in new[] { "restartOnWin", "homeOnWin", "next" }) Blank.set(f, button, Blank.make<UIClickForwarder>(button, won));
        foreach (var button in new[] { "restartOnLose", "homeOnLose" }) Blank.set(f, button, Blank.make<UIClickForwarder>(button, lost));
        Blank.set(f, "stars", Enumerable.Range(1, 3).Select(i => Blank.make<DOTweenAnimation>($"star {i}", won)).ToArray());
      });
      // An icon for each boost, and its tutorial.
      var boosts = Enum.GetValues<DrasatorPlayUI.BoostType>().Select(type => new BoostPopup.BoostPopupData {
        icon = Blank.prefab<BoostIconBinding>(type.ToString(), i => i.boostType = type),
        tutorial = Blank.prefab<LoadingScreenBinding>($"{type} tutorial")
      }).ToList();
      var playUI = Blank.prefab<DrasatorPlayUI>("playUI", ui => {
        Blank.set(ui, "boostIcons", boosts.Select(b => b.icon).ToList());
        // The pause panel holds what a paused race offers.
        var pausePanel = Blank.make<Transform>("pausePanel", ui.transform);
        Blank.set(ui, "pausePanel", pausePanel.gameObject);
        foreach (var button in new[] { "resumeButton", "restartButton", "homeButton" })
          Blank.set(ui, button, Blank.make<UIClickForwarder>(button, pausePanel));
        Blank.set(ui, "boostPopup", Blank.make<BoostPopup>("boostPopup", ui.transform, p => Blank.set(p, "boostList", boosts)));
      });
      // The car's body is what the level's triggers look for.
      var carPhysics = Blank.prefab<Car>("car", c => {
        c.forceRight = 10;
        c.body = Blank.make<Rigidbody2D>("body", c.transform);
        c.body.gameObject.AddComponent<Collider2D>();
        c.body.gameObject.layer = SRLayers.Body;
        Blank.fill(c.gameObject.AddComponent<DrasatorPhysicsBinding>(), c.transform);
      });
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
        // The energy tab tells when the next fuel comes.
        c.shopScreen = Blank.make<ShopScreen>("shopScreen", c.transform, shop => {
          shop.buyEnergyTab = Blank.make<BuyEnergyDialogBinding>("buyEnergyTab", shop.transform);
          Blank.set(element("RefillTimer", "refillTimer", shop.buyEnergyTab.transform), "prefix", "Next fuel in ");
        });
        c.dailyRewards = Blank.make<DailyRewards>("dailyRewards", c.transform, d => {
          d.bindings = Blank.make<DailyRewardBinding>("day", d.transform, b => {
            b.coinRewardTiers = tiers(b.transform);
            // Only the day to claim shows it.
            b.activeBackground = Blank.make<Transform>("activeBackground", b.transform).gameObject;
            b.activeBackground.SetActive(false);
          });
          d.bindings.gameObject.SetActive(false);
        });
      });
      Blank.set(data.playerMissions, "missionFunnel", new[] {
        mission(MissionType.CollectCoins, 3, 50), mission(MissionType.CompleteHighestLevel, 0, 100)
      });
      Blank.set(data.playerMissions, "missions", new[] {
        mission(MissionType.CollectCoins, 6, 80), mission(MissionType.CompleteLevelInXSeconds, 60, 100),
        mission(MissionType.CompleteHighestLevel, 0, 150)
      });
      Blank.fill(data, Blank.prefabs);
      return data;
    }

    /// <summary>A screen element of the game's that only scenes name.</summary>
    static Component element(string type, string name, Transform parent) =>
      Blank.make(typeof(Level).Assembly.GetType("Assets.Code.Screens.ScreenElements." + type), name, parent);

    /// <summary>The art of the coin piles, smallest first.</summary>
    static List<GameObject> tiers(Transform parent) =>
      Enumerable.Range(1, 4).Select(i => {
        var tier = Blank.make<Transform>($"coins {i}", parent).gameObject;
        tier.SetActive(false);
        return tier;
      }).ToList();

    static CarSprites car(string name) => Blank.prefab<CarSprites>(name, c => {
      c.iapData = iap(name.ToLowerInvariant().Replace(' ', '_'), name, 99);
      Blank.make<DrasatorCarSpritesBinding>("driver", c.transform);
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
