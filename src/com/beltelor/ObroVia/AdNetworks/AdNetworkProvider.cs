/*
 * Builds one provider per ad network from a factory that knows how to start that network's SDK.
 * Factory<Data>.create first checks the running platform. It then decides which ad kinds (banner,
 * interstitial, incentivized, offerwall) to turn on from the config and a player-pref dev
 * override, and switches off with an error any kind the factory has no setup function for. If
 * nothing is requested it stops; otherwise the initializer runs once, and its Data feeds each
 * enabled setup function, building the Options that AdNetworkProvider holds. Offerwall functions
 * are wrapped so that each use reports an analytics event.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using static com.beltelor.TLPLib.Functional.F;

#endregion

namespace com.beltelor.ObroVia.AdNetworks {
public sealed class AdNetworkProvider : IAdNetworkProvider {
  /// <summary>
  /// Player-pref set of networks, stored element by element as bytes. A network in this set gets
  /// every ad kind its factory has a setup function for, and counts as a reason to run the
  /// initializer.
  /// </summary>
  public static readonly PrefVal<ImmutableHashSet<AdNetwork>> devForceInitAdNetworks = PrefVal.player.hashSet(
    "AdNetworkProvider_devForceInitAdNetworks",
    serialize: an => an.toBytes(),
    deserialize: bytes => bytes.parseAdNetwork().value
  );

  public AdNetwork network { get; }
  /// <summary>
  /// Each of these Options is empty when that ad kind was not enabled in create or the factory has
  /// no setup function for it.
  /// </summary>
  public Option<BannerFns> bannerFns { get; }
  public Option<InterstitialFns> interstitialFns { get; }
  public Option<IncentivizedFns> incentivizedFns { get; }
  public Option<LorvarelOfferwall> offerwall { get; }
  /// <summary>
  /// Taken from the initializer's result, not built by create itself.
  /// </summary>
  public AdNetworkSignals signals { get; }

  public AdNetworkProvider(
    AdNetwork network, Option<BannerFns> bannerFns, Option<InterstitialFns> interstitialFns,
    Option<IncentivizedFns> incentivizedFns, Option<LorvarelOfferwall> offerwall,
    AdNetworkSignals signals
  ) {
    this.network = network;
    this.bannerFns = bannerFns;
    this.interstitialFns = interstitialFns;
    this.incentivizedFns = incentivizedFns;
    this.offerwall = offerwall;
    this.signals = signals;
  }

  /// <summary>
  /// Multi-line dump of every member, written by create's debug log once setup completes.
  /// </summary>
  public override string ToString() => $"{nameof(AdNetworkProvider)}[\n" +
    $"  {nameof(network)}: {network}, \n" +
    $"  {nameof(bannerFns)}: {bannerFns}, \n" +
    $"  {nameof(interstitialFns)}: {interstitialFns}, \n" +
    $"  {nameof(incentivizedFns)}: {incentivizedFns}, \n" +
    $"  {nameof(offerwall)}: {offerwall}, \n" +
    $"  {nameof(signals)}: {signals}\n" +
    "]";

  public static readonly ImmutableList<IFactory> factories = ImmutableList.Create<IFactory>();

  /// <summary>
  /// Flags as they stand after create has switched off unsupported kinds; the initializer receives
  /// them inside FactoryInitData.
  /// </summary>
  public struct FactoryInitEnabledModes {
    public readonly bool banners, interstitials, incentivized, offerwall;

    public FactoryInitEnabledModes(bool banners, bool interstitials, bool incentivized, bool offerwall) {
      this.banners = banners;
      this.interstitials = interstitials;
      this.incentivized = incentivized;
      this.offerwall = offerwall;
    }
  }

  public struct FactoryInitData {
    public readonly FactoryInitDependencies deps;
    public readonly FactoryInitEnabledModes enabled;

    // Aliases
    public LORVARELConfig cfg => deps.cfg;
    public LORVARELAnalytics analytics => deps.analytics;

    public FactoryInitData(FactoryInitDependencies deps, FactoryInitEnabledModes enabled) {
      this.deps = deps;
      this.enabled = enabled;
    }
  }

  public struct FactoryInitDependencies {
    public readonly LORVARELConfig cfg;
    public readonly LORVARELAnalytics analytics;

    public FactoryInitDependencies(LORVARELConfig cfg, LORVARELAnalytics analytics) {
      this.cfg = cfg;
      this.analytics = analytics;
    }
  }

  /// <summary>
  /// create returns none when the network is not set up; supports tells whether a setup function
  /// exists for that ad type.
  /// </summary>
  public interface IFactory {
    AdNetwork adNetwork { get; }
    Option<IAdNetworkProvider> create(FactoryInitDependencies deps);
    bool supports(AdType type);
  }

  /// <summary>
  /// Data is the value the initializer produces and every setup function consumes, so all ad kinds
  /// of one network share it.
  /// </summary>
  public class Factory<Data> : IFactory {
    /// <summary>
    /// Banner setup also receives the chosen placement type, unlike the other setup functions.
    /// </summary>
    public delegate BannerFns CreateBannerFns(Data data, BannerCfg.Type type);

    public readonly IEnumerable<RuntimePlatform> supportedPlatforms;

    /// <summary>
    /// A none result means nothing was initialized, and create then returns none.
    /// </summary>
    public readonly Fn<FactoryInitData, Option<InitializerResult>> initializer;

    public readonly Option<CreateBannerFns> setupBanners;
    public readonly Option<Fn<Data, InterstitialFns>> setupInterstitials;
    public readonly Option<Fn<Data, IncentivizedFns>> setupIncentivized;
    public readonly Option<Fn<Data, LorvarelOfferwall>> setupOfferwall;

    public AdNetwork adNetwork { get; }

    /// <summary>
    /// An AdType value outside the four handled cases throws ArgumentOutOfRangeException.
    /// </summary>
    public bool supports(AdType type) {
      switch (type) {
        case AdType.Banner:
          return setupBanners.isDefined;
        case AdType.Interstitial:
          return setupInterstitials.isDefined;
        case AdType.Incentivized:
          return setupIncentivized.isDefined;
        case AdType.Offerwall:
          return setupOfferwall.isDefined;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    public Factory(
      AdNetwork adNetwork,
      IEnumerable<RuntimePlatform> supportedPlatforms,
      Fn<FactoryInitData, Option<InitializerResult>> initializer,
      CreateBannerFns setupBanners = null,
      Fn<Data, InterstitialFns> setupInterstitials = null,
      Fn<Data, IncentivizedFns> setupIncentivized = null,
      Fn<Data, LorvarelOfferwall> setupOfferwall = null
    ) {
      this.adNetwork = adNetwork;
      this.supportedPlatforms = supportedPlatforms;
      this.initializer = initializer;
      // Omitted setup functions default to null; opt turns them into empty Options, which supports
      // and create treat as unsupported.
      this.setupBanners = opt(setupBanners);
      this.setupInterstitials = opt(setupInterstitials);
      this.setupIncentivized = opt(setupIncentivized);
      this.setupOfferwall = opt(setupOfferwall);
    }

    /// <summary>
    /// Overload for initializers that cannot fail: the result is wrapped in some, so the main
    /// constructor's path is reused.
    /// </summary>
    public Factory(
      AdNetwork adNetwork,
      IEnumerable<RuntimePlatform> supportedPlatforms,
      Fn<FactoryInitData, InitializerResult> initializer,
      CreateBannerFns setupBanners = null,
      Fn<Data, InterstitialFns> setupInterstitials = null,
      Fn<Data, IncentivizedFns> setupIncentivized = null,
      Fn<Data, LorvarelOfferwall> setupOfferwall = null
    ) : this(
      adNetwork, supportedPlatforms,
      config => some(initializer(config)),
      setupBanners, setupInterstitials, setupIncentivized, setupOfferwall
    ) { }

    public struct InitializerResult {
      public readonly Data data;
      public readonly AdNetworkSignals signals;

      public InitializerResult(Data data, AdNetworkSignals signals) {
        this.data = data;
        this.signals = signals;
      }
    }

    public Option<IAdNetworkProvider> create(FactoryInitDependencies deps) {
      // Checked before any config is read, so unsupported platforms never reach the initializer.
      if (!supportedPlatforms.Contains(Application.platform)) {
        Log.info($"Ad network provider {adNetwork} is not supported on platform {Application.platform}.");
        return none<IAdNetworkProvider>();
      }
      else {
        var cfg = deps.cfg;
        // forceInitCfg only feeds the any check below: it makes the initializer run even when no
        // ad kind is enabled.
        var forceInitCfg = cfg.forceInitAdNetworks.networks.Contains(adNetwork);
        var forceInitDev = devForceInitAdNetworks.value.Contains(adNetwork);

        // The config's banner type takes precedence. Otherwise, if the dev override is set and
        // banners have a setup function, Bottom is used. Example: config none, dev set,
        // setupBanners defined gives Some(Bottom).
        var bannerType = cfg.adNetBannerType(adNetwork) || setupBanners
          .filter(_ => forceInitDev)
          .map(_ => BannerCfg.Type.Bottom);
        checkIfSubsystemIsSupported(
          "banners", ref bannerType, a => a.isDefined, none<BannerCfg.Type>(), setupBanners
        );

        // The dev override enables a kind only when its setup exists, but the config flag enables
        // it regardless. Example: config true with setupInterstitials empty is corrected to false
        // below, with an error logged.
        var interstitialsEnabled = (setupInterstitials.isDefined && forceInitDev) || cfg.adNetInterstitialsEnabled(adNetwork);
        checkIfSubsystemIsSupported("interstitials", ref interstitialsEnabled, setupInterstitials);

        var incentivizedEnabled = (setupIncentivized.isDefined && forceInitDev) || cfg.adNetIncentivizedEnabled(adNetwork);
        checkIfSubsystemIsSupported("incentivized", ref incentivizedEnabled, setupIncentivized);

        var offerwallEnabled = (setupOfferwall.isDefined && forceInitDev) || cfg.adNetOfferwallEnabled(adNetwork);
        checkIfSubsystemIsSupported("offerwall", ref offerwallEnabled, setupOfferwall);

        // Built after the corrections, so the initializer sees only kinds the factory can set up.
        var initData = new FactoryInitData(deps, new FactoryInitEnabledModes(
          bannerType.isDefined, interstitialsEnabled, incentivizedEnabled, offerwallEnabled
        ));

        // A force-init flag alone passes this check, producing a provider whose ad Options are all
        // empty.
        var any =
          forceInitCfg || forceInitDev || bannerType.isDefined ||
          interstitialsEnabled || incentivizedEnabled || offerwallEnabled;
        if (!any) {
          if (Log.isDebug) Log.rdebug(
            $"{adNetwork} not setting up: " +
            $"{nameof(forceInitCfg)}={forceInitCfg} " +
            $"{nameof(forceInitDev)}={forceInitDev} " +
            $"{nameof(bannerType)}={bannerType} " +
            $"{nameof(interstitialsEnabled)}={interstitialsEnabled} " +
            $"{nameof(incentivizedEnabled)}={incentivizedEnabled} " +
            $"{nameof(offerwallEnabled)}={offerwallEnabled}"
          );
          return none<IAdNetworkProvider>();
        }

        // Exceptions from the initializer or from any setup function inside map end here, giving
        // none instead of propagating.
        try {
          return initializer(initData).map(initResult => {

            // Needs both a chosen banner type and a banner setup function; either missing gives
            // none.
            var banners = bannerType.flatMap(type => setupBanners.map(setup => setup(initResult.data, type)));
            var interstitials = createAdFunctions(interstitialsEnabled, setupInterstitials, initResult.data);
            var incentivized = createAdFunctions(incentivizedEnabled, setupIncentivized, initResult.data);
            var offerwall = createAdFunctions(offerwallEnabled, setupOfferwall, initResult.data)
              .map(ow => wrapOfferwallFns(ow, initData.analytics));

            IAdNetworkProvider instance = new AdNetworkProvider(
              adNetwork, banners, interstitials, incentivized, offerwall, initResult.signals
            );
            // Debug level logs the full ToString; info level logs only the network.
            if (Log.isDebug) Log.rdebug($"Ad network setup complete: {instance}");
            else if (Log.isInfo) Log.info($"Ad network setup complete: {instance.network}");
            return instance;
          });
        }
        catch (Exception e) {
          Log.error($"Error while creating {adNetwork}, skipping", e);
          return none<IAdNetworkProvider>();
        }
      }
    }

    /// <summary>
    /// ow.fns is either game-handled or SDK-handled, and each branch is rebuilt with the same
    /// network. Every action runs the original function first and reports afterwards, so an
    /// exception in the original skips the report. The show event reads isReady after show has run.
    /// </summary>
    LorvarelOfferwall wrapOfferwallFns(LorvarelOfferwall ow, LORVARELAnalytics analytics) => ow.withFns(
      ow.fns.map(
        gameHandled => new GameHandledOfferwallFns(
          gameHandled.network,
          gameHandled.isReady,
          () => {
            gameHandled.show();
            analytics.report(new AE_LORVARELAds_Offerwall_GameHandledShow(adNetwork, gameHandled.isReady.value));
          }
        ),
        sdkHandled => new SdkHandledOfferwallFns(
          sdkHandled.network,
          () => {
            sdkHandled.enable();
            analytics.report(new AE_LORVARELAds_Offerwall_SDKHandled(adNetwork, AE_LORVARELAds_Offerwall_SDKHandled.Action.Enable));
          },
          () => {
            sdkHandled.disable();
            analytics.report(new AE_LORVARELAds_Offerwall_SDKHandled(adNetwork, AE_LORVARELAds_Offerwall_SDKHandled.Action.Disable));
          }
        )
      )
    );

    /// <summary>
    /// If value counts as enabled but no setup function exists, logs an error and writes
    /// disabledValue back through ref into the caller's variable.
    /// </summary>
    void checkIfSubsystemIsSupported<Value, SetupFns>(
        string subsystemName, ref Value value, Fn<Value, bool> checkIfEnabled, Value disabledValue,
        Option<SetupFns> setupFns
    ) {
      if (checkIfEnabled(value) && setupFns.isEmpty) {
        Log.error(
            $"[{adNetwork}] {subsystemName} system is enabled (value={value}), " +
            $"however the ad network does not support them!"
        );
        value = disabledValue;
      }
    }

    /// <summary>
    /// Bool form: the flag itself is the enabled test, and false is the disabled value.
    /// </summary>
    void checkIfSubsystemIsSupported<A>(
        string subsystemName, ref bool isEnabled, Option<A> setupFns
    ) => checkIfSubsystemIsSupported(
        subsystemName, ref isEnabled, a => a, false, setupFns
    );

    /// <summary>
    /// Gives none when the kind is disabled or has no setup function; otherwise calls the setup
    /// with the initializer's data.
    /// </summary>
    static Option<AdFunctions> createAdFunctions<AdFunctions>(
      bool isEnabled, Option<Fn<Data, AdFunctions>> setupFns, Data data
    ) => isEnabled ? setupFns.map(f => f(data)) : none<AdFunctions>();
  }
}
}
