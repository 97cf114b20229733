/*
 * Runs as a coroutine that starts the game's main subsystems in a fixed order: ads, then screens,
 * then purchases, then background and music wiring. Each stage is wrapped in start and finish
 * stage reports and begins by yielding one frame. Factories passed in build each part, and each
 * later part is built from earlier ones, so this order is required. The last stage ties the active
 * screen to the background and the music setting to the audio source, then opens the start screen.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using GreedyGame.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Init {
  public class MainController<AdsPart, ScreensPart, PurchasesPart> : MainController
  where AdsPart : AdsInitPart
  where ScreensPart : ScreensInitPart
  where PurchasesPart : PurchasesInitPart {
    public delegate ScreensPart CreateScreensPart(
      IRxRef<WorldModel> selectedWorld, AdsPart ads
    );

    public delegate PurchasesPart CreatePurchasesPart(ScreensPart screensPart);

    protected static IEnumerator init(
      StageReporting<InitStageName> stageReporting,
      DataForGameType gameData,
      ScreensBinding screensBinding,
      SpriteRenderer background,
      Ferr2DT_PathTerrain menuTerrain,
      AudioSource backgroundAudio,
      ModelsInitPart modelsInitPart,
      Fn<AdsPart> createAdsPart,
      CreateScreensPart createScreensPart,
      CreatePurchasesPart createPurchasesPart
    ) {
      // Starts with the first world model selected, so an empty world list throws here.
      var selectedWorld = RxRef.a(modelsInitPart.wModels[0]);
      // LINQ First throws if no world has this name, and this world's background is the fallback
      // for non-play screens.
      var dholakpurWorld = modelsInitPart.wModels.First(world => { return world.name.Equals("Drasator World 5"); });

      AdsPart ads;
      {
        // Ads
        stageReporting.start(InitStageName.MainInitAds);
        // Unity will crash on Android if we don't wait for a frame
        yield return null;

        ads = createAdsPart();
        ads.init();
        
        stageReporting.finish(InitStageName.MainInitAds);
      }

      ScreensPart screensPart;
      {
        // Screens
        stageReporting.start(InitStageName.MainInitScreens);
        yield return null;

        // The screens part is built from the ads part created above.
        screensPart = createScreensPart(selectedWorld, ads);
        screensPart.init();
        
        stageReporting.finish(InitStageName.MainInitScreens);
      }

      {
        // Purchasing
        stageReporting.start(InitStageName.MainInitPurchases);
        yield return null;

        // The purchases factory takes the screens part, so this must run after the screens stage.
        var initPart = createPurchasesPart(screensPart);
        initPart.init();
        
        stageReporting.finish(InitStageName.MainInitPurchases);
      }

      {
        stageReporting.start(InitStageName.MainInitRest);
        yield return null;
        
        // Holds the prefab instance from the last screen change, so the next change can destroy
        // it.
        var backgroundInst = F.none<GameObject>();
        screensPart.sc.active.subscribe(s => {
          // Remove old background
          foreach (var go in backgroundInst) Object.Destroy(go);
          backgroundInst = F.none<GameObject>();
          background.sprite = null;

          // Only a PlayScreen uses the selected world, and it takes the endless background only
          // when the binding flag and isEndless are both true.
          var world = F.opt(s as PlayScreen).map(
            ps =>
              selectedWorld.value.binding.useEndlessBackgorund && ps.isEndless()
                ? selectedWorld.value.binding.backgroundEitherEndless.value
                : selectedWorld.value.binding.backgroundEither.value
            );
          var worldOrError = world.getOrElse(dholakpurWorld.binding.backgroundEither.value);
          // A sprite goes onto the renderer; a prefab is instantiated under the renderer's parent,
          // and false keeps its local transform.
          worldOrError.voidFold(
            sprite => background.sprite = sprite,
            go => {
              var inst = Object.Instantiate(go);
              inst.transform.SetParent(background.transform.parent, false);
              backgroundInst = F.some(inst);
            }
          );
        });

        Settings.musicEnabled.subscribe(on => {
          if (on) backgroundAudio.Play();
          else backgroundAudio.Stop();
        });

        // Runs after the background subscription, so that subscription handles the switch to the
        // start screen.
        screensPart.sc.changeScreen(screensBinding.start);
        stageReporting.finish(InitStageName.MainInitRest);
      }
    }
  }
}
