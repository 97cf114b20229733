/*
 * Simulates the ad layer by asking yes-or-no questions through a dialog factory rather than
 * showing real ads. Interstitial availability, incentivized availability and the banner state can
 * be toggled from the debug console. Banner display, network initialisation and shutdown do
 * nothing or report false, and the offerwall is always none.
 */
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  public class GameEditorTLPAds : LORVARELAds {
    private readonly DialogFactory factory;
    private IRxRef<Option<AdNetwork>> _bannerShowing;
    private readonly IRxRef<bool> _incentivizedAdAvailable = RxRef.a(true);
    /// <summary>
    /// When false, showInterstitial returns none at once without asking a question. Only the debug
    /// console changes this flag.
    /// </summary>
    private bool hasInterstitial = true;

    public IRxVal<bool> incentivizedAdAvailable => _incentivizedAdAvailable;
    public IRxVal<bool> interstitialLoading { get; } = RxRef.a(false);

    public AdNetworkSignals signals { get; } = AdNetworkSignals.empty;

    public IRxVal<Option<AdNetwork>> bannerShowing => _bannerShowing;

    public Future<Option<LorvarelOfferwall>> offerwall =>
      Future.successful(F.none<LorvarelOfferwall>());
    
    public GameEditorTLPAds(DialogFactory factory) {
      this.factory = factory;
      _bannerShowing = RxRef.a(F.none<AdNetwork>());

      // The commands are registered on every console show. Each query command returns the current
      // value, and each value in DConsole.bools gets its own setter command.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor(nameof(GameEditorTLPAds));
        r.register($"{nameof(hasInterstitial)}?", () => hasInterstitial);
        foreach (var b in DConsole.bools)
          r.register($"{nameof(hasInterstitial)}={b}", () => hasInterstitial = b);
        r.register($"{nameof(_incentivizedAdAvailable)}?", () => _incentivizedAdAvailable);
        foreach (var b in DConsole.bools)
          r.register(
            $"{nameof(_incentivizedAdAvailable)}={b}",
            () => _incentivizedAdAvailable.value = b
          );
        r.register($"{nameof(_bannerShowing)}?", () => _bannerShowing);
        // Setting the banner to true fills it with AdNetwork.TestNetwork, so subscribers of
        // bannerShowing see a network as showing.
        r.register(
          $"{nameof(_bannerShowing)}={true}",
          () => _bannerShowing.value = F.some(AdNetwork.TestNetwork)
        );
        r.register(
          $"{nameof(_bannerShowing)}={false}",
          () => _bannerShowing.value = F.none<AdNetwork>()
        );
      };
    }

    public Future<Option<AdNetwork>> showInterstitial() {
      if (!hasInterstitial) return Future.successful(F.none<AdNetwork>());
      var shown = factory.createQuestion("Interstitial shown?", "Yes", "No");
      // Answering "Yes" yields AdNetwork.TestNetwork, and "No" yields none.
      return shown.map(wasShown => wasShown.opt(AdNetwork.TestNetwork));
    }

    /// <summary>
    /// Always returns Some, so an incentivized ad is always offered. The future completes with true
    /// only when Yes is answered.
    /// </summary>
    public Option<Future<bool>> showIncentivized() {
      return factory.createQuestion(
        "Incentivized ad fully shown?", "Yes", "No"
      ).some();
    }

    public bool showBanner() {
      return false;
    }

    public void hideBanner() { }

    public bool networkInitialized(AdNetwork network) {
      return false;
    }

    public void suicide() { }

    public bool suicided {
      get { return false; }
    }
  }
}
