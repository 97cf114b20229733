using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
  /// <summary>
  /// The screens of the coins versions: the shop and the daily rewards join the screens; the coin
  /// counter and the achievements button show on the menus; the shop, the revive and the video
  /// for double coins are handled here.
  /// </summary>
  public class ScreensInitPartFKR : ScreensInitPart {
    protected readonly GameCoinsModel gameCoins;
    protected readonly GameCoinsView gameCoinsView;
    protected readonly ShopScreen shopScreen;
    protected readonly RectTransform achievementsButton;

    public ScreensInitPartFKR(
      DataForGameTypeFKR gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens,
      Option<RateUs> rateUs, RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld,
      bool isLevelTestMode, AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt, FKRsGameConfig gameConfig, DialogFactory dialogFactory,
      GameCoinsModel gameCoins, GameCoinsView gameCoinsView, ShopScreen shopScreen, DailyRewards dailyRewards,
      Promise<IRxVal<bool>> inBuyScreenPromise, Future<Texture2D> mainLogoTextureReplacement
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
      menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, gameConfig, dialogFactory,
      mainLogoTextureReplacement, F.t(gameCoins, gameCoinsView).some(), new Screen[] { shopScreen, dailyRewards }
    ) {
      this.gameCoins = gameCoins;
      this.gameCoinsView = gameCoinsView;
      this.shopScreen = shopScreen;
      achievementsButton = gameData.gamePrefabs.leaderBoardButton.clone(null, null, additionalButtonsPanel);
      inBuyScreenPromise.complete(sc.active.map(s => s is ShopScreen));
      screens.revive.init(gameCoins);
      screens.levelFinished.showIncentivized.subscribe(p => p.complete(showRewardedVideo()));
    }

    /// <summary>
    /// A rewarded video, when one is there: it gives true once it was watched to the end.
    /// </summary>
    Option<Future<bool>> showRewardedVideo() =>
      BeltarixApi.isVideoAvailable().opt(() =>
        BeltarixApi.showVideo(sc.setAdInvokedToTrue, result => reportView(AE_AdShown.ShownAdType.Video, result))
          .map(result => result.reason == BeltarixApi.AdCloseReason.Finished)
      );

    /// <summary>The coin counter and the energy show everywhere but on the start and settings screens.</summary>
    protected bool showResourceSystems(Screen s) => !(s is StartScreen || s is SettingsScreen || s is LoadingScreen);

    protected void toEnergyRefillScreen() => openShop(ScreenEventOpenShop.Tab.Energy);

    void openShop(ScreenEventOpenShop.Tab tab) {
      shopScreen.showTab(tab);
      sc.changeScreen(shopScreen);
    }

    protected override void screenChanged(Screen s) {
      base.screenChanged(s);
      gameCoinsView.gameObject.SetActive(showResourceSystems(s));
      achievementsButton.gameObject.SetActive(s is StartScreen);
    }

    protected override bool handleScreenEvent(ScreenEvent evt) {
      foreach (var openShopEvt in F.opt(evt as ScreenEventOpenShop)) {
        openShop(openShopEvt.tab);
        return true;
      }
      if (evt is ScreenEventNeedMoreCoins) {
        openShop(ScreenEventOpenShop.Tab.Coins);
        return true;
      }
      if (evt is ScreenEventOpenReviveScreen) {
        sc.changeScreen(screens.revive);
        return true;
      }
      foreach (var reviveEvt in F.opt(evt as ScreenEventRevive)) {
        if (reviveEvt.type == ScreenEventRevive.ReviveType.COINS) revive();
        else foreach (var video in showRewardedVideo()) {
          video.onComplete(watched => {
            if (!watched) return;
            screens.revive.videoWatched.value = true;
            screens.revive.revivedForAdCount++;
            revive();
          });
        }
        return true;
      }
      if (evt is ScreenEventCancelRevive) {
        // Not through back, which the revive screen answers with this event again.
        sc.backTo(screens.play);
        screens.play.levelEnded(false);
        return true;
      }
      return base.handleScreenEvent(evt);
    }

    /// <summary>Back to the race, which goes on from where the car was lost.</summary>
    void revive() {
      sc.backTo(screens.play);
      screens.play.continueGame();
    }
  }
}
