/*
 * Manages ad-related state and, in the derived class, unlocks one world until midnight each day.
 * The base constructor copies the banner and offerwall screen settings from the game config,
 * creates the banner and no-ads reactive flags, and adds debug console entries. init waits for the
 * ads future to finish, then passes the ads to every unlock screen, keeps banner visibility in
 * sync, and hides the no-ads button. AdsInitPartFKRs runs the base init first and then picks
 * today's world when its config turns day unlocks on.
 */
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  public class AdsInitPart {
    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    public readonly System.Collections.Generic.Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    public readonly IRxRef<bool> canShowNoAds;
    public readonly IRxRef<bool> bannerIsShowing;
    public readonly bool alwaysRefreshBanner;
    public readonly OfferwallButtonPositions offerwall;
    private readonly UIClickForwarder noAds;
    private readonly ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds;
    private readonly ITLPIAB iab;
    private readonly Future<LORVARELConfig> tlpConfigF;
    private readonly Option<GreedyGameLORVARELManager> greedyGameManager;
    public Future<LORVARELAds> ads => Future<LORVARELAds>.unfulfilled;
    public readonly Future<LorvarelOfferwall> offerwallF;

    public AdsInitPart(OfferwallButtonPositions offerwall, UIClickForwarder noAds, LORVARELAnalytics analytics, ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ITLPIAB iab, Future<LORVARELConfig> tlpConfigF, GameConfigBase gameConfig, Option<GreedyGameLORVARELManager> greedyGameManager) {
      this.offerwall = offerwall;
      this.noAds = noAds;
      this.unlockScreensWithAds = unlockScreensWithAds;
      this.iab = iab;
      this.tlpConfigF = tlpConfigF;
      this.greedyGameManager = greedyGameManager;
      canShowNoAds = RxRef.a(false);
      bannerIsShowing = RxRef.a(false);
      alwaysRefreshBanner = gameConfig.general.alwaysRefreshBanner;
      showBannerScreens = gameConfig.general.showBannerScreens;
      showOfferwallScreens = gameConfig.general.showOfferwallScreens;
      // Entries are registered when the debug console is shown. bannerIsShowing gets a toggle, and
      // the GreedyGame native-ads flag gets a readout that is evaluated each time it is read.
      DConsole.instance.onShow += console => {
        var registrar = console.registrarFor("AdsInitPart");
        registrar.registerToggle("bannerIsShowing", bannerIsShowing);
        registrar.register("greedyGameNativeAdsAvailable", () => greedyGameNativeAdsAvailable);
      };
    }

    public virtual void init() {
      ads.onComplete(_ads => {
                       foreach (var screen in unlockScreensWithAds) {
                         screen.init(_ads);
                       }
                       // bannerIsShowing is true while the banner option holds a value and false
                       // while it is empty.
                       _ads.bannerShowing.subscribe(opt => { bannerIsShowing.value = opt.isSome; });
                     });
  
      noAds.gameObject.SetActive(false);
    }

    /// <summary>
    /// False when there is no manager; otherwise it uses the manager's own flag.
    /// </summary>
    public bool greedyGameNativeAdsAvailable => greedyGameManager.fold(false, manager => manager.nativeAdsAvailable);
  }

  public class AdsInitPartFKRs : AdsInitPart
  {
    private readonly ImmutableArray<Models.WorldModel> wModels;
    private readonly FKRsGameConfig gameConfig;

    public AdsInitPartFKRs(OfferwallButtonPositions offerwall, UIClickForwarder noAds, ImmutableArray<Models.WorldModel> wModels, LORVARELAnalytics analytics, ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ITLPIAB iab, Future<LORVARELConfig> tlpConfigF, FKRsGameConfig gameConfig, Option<GreedyGameLORVARELManager> greedyGameManager) : base(offerwall, noAds, analytics, unlockScreensWithAds,  iab, tlpConfigF, gameConfig, greedyGameManager) {
      this.wModels = wModels;
      this.gameConfig = gameConfig;
    }

    public override void init() {
      base.init();
      // Day unlocks run only after the base init and only when the kids config flag is set.
      if (gameConfig.generalKids.dayUnlocks) doDayUnlocks(wModels);
    }

    private static void doDayUnlocks(ImmutableArray<Models.WorldModel> wModels) {
      var date = System.DateTime.Now;

      var dayNr = date.DayOfYear;
      // Cycles through the worlds by day of year: for example, day 45 with 4 worlds gives index 1.
      // wModels must not be empty, because the modulo divides by its length.
      var worldIndex = dayNr % wModels.Length;
      var model = wModels[worldIndex];
      // Counts the seconds until midnight. At 22:30:15 this is 45 + 29*60 + 3600 = 5385. At second
      // 0 the first term is 60, so the total still ends exactly at midnight.
      var secondsLeft = (60 - date.Second);
      secondsLeft += (59 - date.Minute) * 60;
      secondsLeft += (23 - date.Hour) * 60 * 60;
      // This seconds overload only extends the in-memory tempUnlockTime and writes nothing to
      // player prefs.
      model.unlockTimed(secondsLeft);
    }
  }
}
