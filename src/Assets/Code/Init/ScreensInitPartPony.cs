/*
 * Builds the Pony version's screen setup. The shared base is given the customize screen as its one
 * extra screen. That screen is then set up with whether everything is unlocked, the ads and the
 * store.
 */
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  /// <summary>
  /// The screens of the Pony version: the pony's customize screen joins the screens, with its
  /// items unlocked by buying the whole game or by videos.
  /// </summary>
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen ponyScreen;

    /// <summary>
    /// The coin model and view that the coins versions pass are skipped here by naming
    /// additionalScreens, which leaves that base parameter at its default.
    /// </summary>
    public ScreensInitPartPony(
      DataForGameTypePony gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens,
      Option<RateUs> rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt, PonyGameConfig gameConfig, DialogFactory dialogFactory,
      Future<Texture2D> mainLogoTextureReplacement, PonyCustomizeScreen ponyScreen, IRxVal<bool> unlockedAll
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, gameConfig, dialogFactory,
      mainLogoTextureReplacement, additionalScreens: new Screen[] { ponyScreen }
    ) {
      this.ponyScreen = ponyScreen;
      // The reactive unlockedAll, the ads from adsPart and the store are handed on and not kept by
      // this class; only the screen itself stays reachable, through ponyScreen.
      ponyScreen.init(unlockedAll, adsPart.ads, iab);
    }
  }
}
