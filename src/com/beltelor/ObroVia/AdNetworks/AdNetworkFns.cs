using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// What an ad network can do with banners.
  /// </summary>
  public class BannerFns {
    public readonly AdNetwork network;
    public readonly ShowBannerFn showBanner;
    public readonly HideBannerFn hideBanner;

    public BannerFns(AdNetwork network, ShowBannerFn showBanner, HideBannerFn hideBanner) {
      this.network = network;
      this.showBanner = showBanner;
      this.hideBanner = hideBanner;
    }
  }

  /// <summary>
  /// What an ad network can do with interstitials.
  /// </summary>
  public class InterstitialFns {
    public readonly AdNetwork network;
    public readonly RefreshInterstitialFn refreshInterstitial;
    public readonly ShowInterstitialFn showInterstitial;

    public InterstitialFns(
      AdNetwork network, RefreshInterstitialFn refreshInterstitial, ShowInterstitialFn showInterstitial
    ) {
      this.network = network;
      this.refreshInterstitial = refreshInterstitial;
      this.showInterstitial = showInterstitial;
    }
  }

  /// <summary>
  /// What an ad network can do with incentivized (rewarded) ads.
  /// </summary>
  public class IncentivizedFns {
    public readonly AdNetwork network;
    public readonly ShowIncentivizedFn showIncentivized;

    public IncentivizedFns(AdNetwork network, ShowIncentivizedFn showIncentivized) {
      this.network = network;
      this.showIncentivized = showIncentivized;
    }
  }

  /// <summary>
  /// Events an ad network reports about itself; empty where it reports none.
  /// </summary>
  public class AdNetworkSignals {
    public static readonly AdNetworkSignals empty = new AdNetworkSignals();
  }

  /// <summary>
  /// The ad networks configured to serve one kind of ad.
  /// </summary>
  public class AdNetworkEmitter {}
}
