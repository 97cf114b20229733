/*
 * Creates the game's car-skin, world and boost models at start-up and leaves the first world
 * unlocked. The order matters: world models take the finished car models, and each boost model is
 * tied to the unlock state of the world at the matching index. Each stage is wrapped in a named
 * timing scope, and every item built inside a stage counts as one scope iteration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Utilities;
using FK.Logic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Code.Init {
  public class ModelsInitPart {
    public readonly ImmutableArray<CarsSkinModel> cModels;
    public readonly ImmutableArray<WorldModel> wModels;
    public readonly Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;

    public ModelsInitPart(
      DataForGameType gameData, IPrefStoredPurchaseProvider iab, LORVARELAnalytics analytics,
      ITiming timing
    ) {
      timing.openScope("car models");
      cModels = createCarModels(iab, gameData.availableCars.carList, timing);
      timing.closeScope();
      timing.openScope("world models");
      wModels = createWorldModels(iab, gameData.worlds, cModels, analytics, timing);
      timing.closeScope();
      timing.openScope("boost models");
      // Boosts need the world models because each boost's availability follows a world's unlock
      // flag.
      boostModels = createBoostModels(wModels);
      timing.closeScope();
      timing.openScope("rest");
      // The first world is always playable; others unlock here only when the all-worlds define is
      // set or the world binding marks itself as always unlocked.
      wModels[0].unlockTemporary();
      foreach (var world in wModels) {
        if (Defines.ALL_WORLDS_UNLOCKED || world.binding.alwaysUnlocked) world.unlockTemporary();
      }
      timing.closeScope();
    }

    static Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> createBoostModels(ImmutableArray<WorldModel> wModels) {
      var dict = new Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel>();
      // Each boost type takes the unlock flag of the world at the given index, so this needs at
      // least six worlds, or indexing fails; adding the same type twice would throw from
      // Dictionary.Add.
      Action<int, DrasatorPlayUI.BoostType> addModel = (index, type) => {
        dict.Add(type, new DrasatorBoostModel(type, wModels[index].isUnlocked));
      };
      addModel(0, DrasatorPlayUI.BoostType.NONE);
      addModel(1, DrasatorPlayUI.BoostType.BOOST);
      addModel(2, DrasatorPlayUI.BoostType.BREAK);
      addModel(3, DrasatorPlayUI.BoostType.ROCKET);
      addModel(4, DrasatorPlayUI.BoostType.JUMP);
      addModel(5, DrasatorPlayUI.BoostType.SANDS_OF_TIME);
      return dict;
    }


    static ImmutableArray<CarsSkinModel> createCarModels(
      IPrefStoredPurchaseProvider iab, IEnumerable<CarSprites> bindings, ITiming timing
    ) {
      // ToImmutableArray enumerates the projection straight away, so timing iterations are counted
      // inside the open car-models scope.
      return bindings.Select(c => {
        timing.scopeIteration();
        return CarsSkinModel.create(iab, c);
      }).ToImmutableArray();
    }

    static ImmutableArray<WorldModel> createWorldModels(
      IPrefStoredPurchaseProvider iab, IEnumerable<WorldBinding> bindings,
      ImmutableArray<CarsSkinModel> cModels, LORVARELAnalytics analytics, ITiming timing
    ) {
      // Pre-increment numbers worlds from 1; the projection runs once through ToImmutableArray, so
      // the first world gets 1 and the third gets 3.
      uint worldNr = 0;
      return bindings.Select(w => {
        timing.scopeIteration();
        return new WorldModel(iab, w, cModels, analytics, ++worldNr);
      }).ToImmutableArray();
    }
  }
}
