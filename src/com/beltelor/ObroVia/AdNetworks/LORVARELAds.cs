using com.beltelor.TLPLib.Extensions;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Utilities;
using Debug = UnityEngine.Debug;

namespace com.beltelor.ObroVia.AdNetworks {
  public interface LORVARELAds {
    /// <summary>
    /// Resolves to the network that showed the interstitial, or None when none did.
    /// </summary>
    Future<Option<AdNetwork>> showInterstitial();
    IRxVal<bool> interstitialLoading { get; }

    IRxVal<bool> incentivizedAdAvailable { get; }
    /// <summary>
    /// None means no incentivized ad can start; the inner bool reports whether it went
    /// successfully.
    /// </summary>
    Option<Future<bool>> showIncentivized();

    /// <summary>
    /// Holds the network currently showing a banner, or None when no banner shows.
    /// </summary>
    IRxVal<Option<AdNetwork>> bannerShowing { get; }
    bool showBanner();
    void hideBanner();

    bool networkInitialized(AdNetwork network);

    void suicide();
    bool suicided { get; }

    AdNetworkSignals signals { get; }
    Future<Option<LorvarelOfferwall>> offerwall { get; }
  }

  public delegate void HideBannerFn();

  public interface IAdNetworkProvider {
    AdNetwork network { get; }

    Option<BannerFns> bannerFns { get; }
    Option<InterstitialFns> interstitialFns { get; }
    Option<IncentivizedFns> incentivizedFns { get; }
    Option<LorvarelOfferwall> offerwall { get; }

    AdNetworkSignals signals { get; }
  }

  /// <summary>
  /// Internal variant without the Option wrapper, so the ad must already be available.
  /// </summary>
  internal delegate Future<bool> InternalShowIncentivizedFn();
  /**
  Must have card ads precached and available!
  Idempotent.
  Returns whether ad went successfully. This includes ads being watched till the very end;
  */
  
  /// <summary>
  /// Side effect: Will start initializing card ad if it is not already loaded or loading.
  /// </summary>
  public delegate Option<Future<bool>> ShowIncentivizedFn();
  
  /// <summary>
  /// Side effect: hides banner.
  /// </summary>
  public delegate bool ShowBannerFn();

  /// <summary>
  /// Side effect: Will start caching, if interstitialFutAvailable = false;
  /// </summary>
  public delegate Future<bool /* wasShown */> ShowInterstitialFn();
  public delegate void RefreshInterstitialFn();
}
