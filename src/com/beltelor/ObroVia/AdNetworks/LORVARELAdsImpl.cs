/*
 * Two LORVARELAds implementations that show no ads. The no-op one answers every query with false
 * or none. The logging one writes each call to the debug log, and it answers showBanner and
 * networkInitialized with true. In both, futures resolve immediately to none and the reactive
 * values never change.
 */
using System.Collections.Immutable;
using UnityEngine;
using com.beltelor.TLPLib.Components;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.ObroVia.AdNetworks {
/// <summary>
/// suicided is true from the start and suicide does nothing, so this object already reports itself
/// as shut down.
/// </summary>
public class LorvarelAdsNoOpImpl : LORVARELAds {
  public Future<Option<AdNetwork>> showInterstitial() => Future.successful(F.none<AdNetwork>());
  public Option<Future<bool>> showIncentivized() => F.none<Future<bool>>();
  public Option<Future<bool>> showIncentivized(AdNetwork network) => F.none<Future<bool>>();

  public bool showBanner() => false;
  public void hideBanner() { }

  public bool networkInitialized(AdNetwork network) => false;
  public IRxVal<bool> interstitialLoading { get; } = RxRef.a(false);
  public IRxVal<bool> incentivizedAdAvailable { get; } = RxRef.a(false);
  public IRxVal<Option<AdNetwork>> bannerShowing { get; } = RxRef.a(Option<AdNetwork>.None);
  public Future<Option<LorvarelOfferwall>> offerwall => Future.successful(F.none<LorvarelOfferwall>());
  public void suicide() { }
  public bool suicided => true;
  public AdNetworkSignals signals => AdNetworkSignals.empty;
}

/// <summary>
/// Unlike the no-op version, suicided starts false and becomes true only after suicide is called.
/// </summary>
public class LorvarelAdsLoggerImpl : LORVARELAds {
  public Future<Option<AdNetwork>> showInterstitial() {
    Log.rdebug("Showing interstitial");
    return Future.successful(F.none<AdNetwork>());
  }

  public Option<Future<bool>> showIncentivized() {
    Log.rdebug("Showing Incentivized View");
    return F.none<Future<bool>>();
  }

  public Option<Future<bool>> showIncentivized(AdNetwork network) {
    // The isDebug guard skips building the name string when debug logging is off.
    if(Log.isDebug) Log.rdebug($"Showing Incentivized View using : {AdNetworkNames.name(network)}");
    return F.none<Future<bool>>();
  }

  public bool showBanner() {
    Log.rdebug("Showing banner");
    return true;
  }

  public void hideBanner() { Log.rdebug("Hiding banner"); }

  public bool networkInitialized(AdNetwork network) {
    if(Log.isDebug) Log.rdebug($"Initializing network : {AdNetworkNames.name(network)}");
    return true;
  }

  public void suicide() {
    if(Log.isDebug) Log.rdebug("ADS Suiciding");
    suicided = true;
  }

  public bool suicided { get; private set; }
  public AdNetworkSignals signals => AdNetworkSignals.empty;

  public IRxVal<bool> interstitialLoading { get; } = RxRef.a(false);
  public IRxVal<bool> incentivizedAdAvailable { get; } = RxRef.a(false);
  public IRxVal<Option<AdNetwork>> bannerShowing { get; } = RxRef.a(Option<AdNetwork>.None);
  public Future<Option<LorvarelOfferwall>> offerwall { get; } = Future.successful(F.none<LorvarelOfferwall>());
}
}
