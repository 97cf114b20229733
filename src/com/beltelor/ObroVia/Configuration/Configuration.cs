/*
 * Holds the parsed remote-config settings: ad placements, offerwalls, banners, links, the no-ads
 * purchase SKU and analytics event whitelists. It also defines the error values produced when that
 * config cannot be read or applied. Most settings are immutable structs built by their
 * constructors. Several define value equality with matching hash codes so they can be compared or
 * used as keys. `ReadErrorExts` turns a throwing read into an `Either` that carries the config
 * being read. `ApplyErrorExts` pulls a readable message out of the two apply-error classes defined
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct SupersonicCfg {
    public readonly string appKey;
    public readonly string incentivizedName;
    public readonly string videoName;

    public SupersonicCfg(string appKey, string incentivizedName, string videoName) {
      this.appKey = appKey;
      this.incentivizedName = incentivizedName;
      this.videoName = videoName;
    }

    /// <summary>
    /// Prints every field, including the app key.
    /// </summary>
    public override string ToString() {
      return $"SupersonicCfg[appKey: {appKey}, incentivizedName: {incentivizedName}, videoName: {videoName}]";
    }
  }

  public struct ForceInitAdNetworks {
    public readonly HashSet<AdNetwork> networks;

    public ForceInitAdNetworks(HashSet<AdNetwork> networks) {
      this.networks = networks;
    }

    public override string ToString() {
      return $"{nameof(ForceInitAdNetworks)}[" +
        $"{nameof(networks)}: {networks.asString(false, false)}]";
    }
  }

  public struct InterstitialsCfg {
    public readonly int refreshPeriod;
    public readonly int firstInterstitialDelay;
    public readonly int cooldownBetweenInterstitials;
    /// <summary>
    /// Shared by the interstitial, incentivized and banner settings to say which networks serve
    /// each placement.
    /// </summary>
    public readonly AdNetworkEmitter adNetworks;

    public InterstitialsCfg(
      int refreshPeriod, 
      int firstInterstitialDelay,
      int cooldownBetweenInterstitials,
      AdNetworkEmitter adNetworks
    ) {
      this.refreshPeriod = refreshPeriod;
      this.firstInterstitialDelay = firstInterstitialDelay;
      this.cooldownBetweenInterstitials = cooldownBetweenInterstitials;
      this.adNetworks = adNetworks;
    }

    public override string ToString() {
      return "Interstitials[" +
        $"{nameof(refreshPeriod)}: {refreshPeriod}, " +
        $"{nameof(cooldownBetweenInterstitials)}: {cooldownBetweenInterstitials}, " +
        $"{nameof(firstInterstitialDelay)}: {firstInterstitialDelay}, " +
        $"{nameof(adNetworks)}: {adNetworks}]";
    }
  }

  public struct OfferwallsCfg {
    public readonly ImmutableList<OfferwallEntry> entries;
    public readonly bool disableForNoAds;

    /// <summary>
    /// Equality uses both the network and the weight; `float.Equals` treats two NaN weights as
    /// equal, unlike `==`.
    /// </summary>
    public struct OfferwallEntry : IEquatable<OfferwallEntry> {
      public readonly AdNetwork type;
      public readonly float weight;

      public OfferwallEntry(AdNetwork type, float weight) {
        this.type = type;
        this.weight = weight;
      } 

      public bool Equals(OfferwallEntry other) {
        return type == other.type && weight.Equals(other.weight);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is OfferwallEntry && Equals((OfferwallEntry) obj);
      }

      public override int GetHashCode() {
        unchecked {
          // Multiplies the network's 16-bit value by 397 and XORs it with the weight's hash. Both
          // inputs are the fields used by `Equals`, so equal entries always hash alike.
          // `unchecked` lets the product wrap instead of throwing.
          return (ushort) type * 397 ^ weight.GetHashCode();
        }
      }

      public static bool operator ==(OfferwallEntry left, OfferwallEntry right) {
        return left.Equals(right);
      }

      public static bool operator !=(OfferwallEntry left, OfferwallEntry right) {
        return !left.Equals(right);
      }

      public override string ToString() {
        return $"{nameof(OfferwallEntry)}[{type}, {nameof(weight)}: {weight}]";
      }

      /// <summary>
      /// Reads the "name" key through the ad-network name parser and the "weight" key as a float.
      /// </summary>
      public static readonly Config.Parser<OfferwallEntry> parser =
        Config.configParser.flatMapTry((path, scfg) => new OfferwallEntry(
          // ReSharper disable once SimplifyLambdaExpression
          scfg.get("name", AdNetworkNames.cfgParser),
          scfg.getFloat("weight")
        ));
    }

    public OfferwallsCfg(ImmutableList<OfferwallEntry> entries, bool disableForNoAds) {
      this.entries = entries;
      this.disableForNoAds = disableForNoAds;
    }

    /// <summary>
    /// Picks an entry at random by weight through `randomElementByWeight` and keeps only its
    /// network.
    /// </summary>
    public Option<AdNetwork> randomType => entries
      .randomElementByWeight(_ => _.weight)
      .map(_ => _.type);

    public override string ToString() =>
      $"{nameof(OfferwallsCfg)}[" +
      $"{nameof(entries)}: {entries.asString()}, " +
      $"{nameof(disableForNoAds)}: {disableForNoAds}]";
  }

  public struct IncentivizedCfg {
    public readonly AdNetworkEmitter adNetworks;

    public IncentivizedCfg(AdNetworkEmitter adNetworks) {
      this.adNetworks = adNetworks;
    }

    public override string ToString() {
      return $"Incentivized[adNetworks: {adNetworks}]";
    }
  }

  public struct InLocoMediaCfg {
    public readonly string appId, appSecret;

    public InLocoMediaCfg(string appId, string appSecret) {
      this.appId = appId;
      this.appSecret = appSecret;
    }

    public override string ToString() {
      return $"InLocoMediaCfg[appId: {appId}, appSecret: {appSecret}]";
    }
  }

  public struct BannerCfg {
    public enum Type { Top, Bottom }

    public readonly Type type;
    public readonly AdNetworkEmitter adNetworks;

    public BannerCfg(Type type, AdNetworkEmitter adNetworks) {
      this.type = type;
      this.adNetworks = adNetworks;
    }

    public override string ToString() {
      return $"Banner[type: {type}, adNetworks: {adNetworks}]";
    }
  }

  public class LinksCfg {
          // ReSharper disable InconsistentNaming
    private readonly IConfig links;
    
    public readonly string googlePlus, twitter, facebook, moreGames, rate, web;

    /// <summary>
    /// Reads the six named links eagerly through `getString`; other keys can be read later through
    /// `get` or the indexer.
    /// </summary>
    public LinksCfg(IConfig links) {
      this.links = links;

      googlePlus = get("g+");
      twitter = get("twitter");
      facebook = get("facebook");
      moreGames = get("more-games");
      rate = get("rate");
      web = get("web");
    }

    public string get(string key) { return links.getString(key); }
    /// <summary>
    /// Optional lookup through `optString`, for keys that may be absent.
    /// </summary>
    public Option<string> this[string key] => links.optString(key);
    // ReSharper restore InconsistentNaming
    
    public override string ToString() {
      return $"Links({links})";
    }
  }

  public class IAPData {
    public readonly string noAdsSku;

    public IAPData(string noAdsSku) { 
      this.noAdsSku = noAdsSku; 
    }

    /// <summary>
    /// Resolves to false straight away on platforms other than Android or iOS, and also when
    /// billing is unavailable (`None`). Otherwise it reports whether the no-ads SKU was ever
    /// purchased, read once when billing support resolves.
    /// </summary>
    public Future<bool> noAdsPurchasedF(ITLPIAB iab) =>
      supportedPlatform
        ? iab.billingSupported.map(supportedOpt =>
            supportedOpt.fold(false, sIab => sIab.getPurchase(noAdsSku).everBeenPurchased.value))
        : Future.successful(false);

    /// <summary>
    /// The live form of the check above; unsupported platforms get a constant false instead of the
    /// billing store's purchase state.
    /// </summary>
    public IRxVal<bool> noAdsPurchased(ITLPIAB iab) =>
      supportedPlatform ? iab.purchaseState(noAdsSku) : RxRef.a(false);

    public bool supportedPlatform =>
      AppUtils.targetPlatform == AppTargetPlatform.ANDROID ||
      AppUtils.targetPlatform == AppTargetPlatform.IOS;

    public override string ToString() {
      return $"{nameof(IAPData)}[" +
        $"{nameof(noAdsSku)}: {noAdsSku}]";
    }
  }

  public struct GADimensionData : IEquatable<GADimensionData> {
    public readonly ImmutableArray<GADimension> dimensions;

    public GADimensionData(ImmutableArray<GADimension> dimensions) {
      this.dimensions = dimensions;
    }

    /// <summary>
    /// Compares element by element in order, so the same dimensions in a different order are not
    /// equal.
    /// </summary>
    public bool Equals(GADimensionData other) {
      return dimensions.SequenceEqual(other.dimensions);
    }

    public override bool Equals(object obj) {
      return obj is GADimensionData && Equals((GADimensionData) obj);
    }

    /// <summary>
    /// This hash comes from the number of dimensions, which the element-wise Equals above keeps.
    /// </summary>
    public override int GetHashCode() {
      return dimensions.Length;
    }

    public static bool operator ==(GADimensionData left, GADimensionData right) {
      return left.Equals(right);
    }

    public static bool operator !=(GADimensionData left, GADimensionData right) {
      return !left.Equals(right);
    }

    public override string ToString() {
      return $"{nameof(GADimensionData)}[{dimensions.mkString(",")}]";
    }

    /// <summary>
    /// Builds a dictionary from each dimension, as its `IDimension` key, to that dimension's value.
    /// </summary>
    public IDictionary<IDimension, string> values => 
      dimensions.toDict(a => (IDimension) a, a => a.value);
  }

  public struct AnalyticsEventWhitelist : IEquatable<AnalyticsEventWhitelist> {
    public readonly ImmutableHashSet<string> gaWhitelist;
    public readonly ImmutableHashSet<string> firebaseWhitelist;

    public AnalyticsEventWhitelist(
      ImmutableHashSet<string> gaWhitelist, ImmutableHashSet<string> firebaseWhitelist
    ) {
      this.gaWhitelist = gaWhitelist;
      this.firebaseWhitelist = firebaseWhitelist;
    }

    public bool Equals(AnalyticsEventWhitelist other) {
      // Compares the sets in the order they enumerate, through `SequenceEqual`.
      return gaWhitelist.SequenceEqual(other.gaWhitelist) &&
             firebaseWhitelist.SequenceEqual(other.firebaseWhitelist);
    }

    public override bool Equals(object obj) {
      return obj is AnalyticsEventWhitelist && Equals((AnalyticsEventWhitelist) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // A null set counts as 0, so the hash still works on a default struct whose sets are null.
        // Equal instances hold sets of the same sizes and so get the same hash.
        return ((gaWhitelist != null ? gaWhitelist.Count : 0) * 397) 
          ^ (firebaseWhitelist != null ? firebaseWhitelist.Count : 0);
      }
    }

    public static bool operator ==(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) {
      return left.Equals(right);
    }

    public static bool operator !=(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) {
      return !left.Equals(right);
    }

    public override string ToString() =>
      $"{nameof(AnalyticsEventWhitelist)}[" +
        $"{nameof(gaWhitelist)}: {gaWhitelist.asString(false, false)} +" +
        $"{nameof(firebaseWhitelist)}: {firebaseWhitelist.asString(false, false)}]";
  }

  public struct ReadError {
    public readonly IConfig config;
    public readonly Exception exception;

    public ReadError(IConfig config, Exception exception) {
      this.config = config;
      this.exception = exception;
    }

    public override string ToString() => $"{nameof(ReadError)}[\n" +
      $"exception: {Log.exToStr(exception)},\n" +
      $"config: {config}\n]";
  }

  public static class ReadErrorExts {
    /// <summary>
    /// Runs `reader` and turns the outcome into an `Either`, wrapping any failure in a `ReadError`
    /// together with the config being read.
    /// </summary>
    public static Either<ReadError, A> tryRead<A>(this IConfig config, Fn<A> reader) {
      return F.doTry(reader).toEither.mapLeft(e => new ReadError(config, e));
    }
  }

  public static class ApplyErrorExts {
    /// <summary>
    /// For an `ApplyInitError` this gives its full text; for a `ConfigApplyError` it gives only the
    /// inner parsing error's text. Any other `ApplyError` gives `None`.
    /// </summary>
    public static Option<string> programmerErrorMessage(this ApplyError err) =>
      F.opt(err as ApplyInitError).map(a => a.ToString())
      || F.opt(err as ConfigApplyError).map(e => e.error.ToString());
  }

  /// <summary>
  /// Error that happened while trying to load remote config fields.
  /// </summary>
  public class ApplyInitError : ApplyError {
    public readonly Config.Urls url;
    public readonly ReadError error;

    public ApplyInitError(Config.Urls url, ReadError error) {
      this.url = url;
      this.error = error;
    }

    public override string ToString() => $"{nameof(ApplyInitError)}[\n" +
      $"{nameof(url)}: {url},\n" +
      $"{nameof(error)}: {error}\n]";
  }

  /// <summary>
  /// Configuration was fetched; but it contained an error in regards of what options were already
  /// available.
  /// </summary>
  public class ConfigApplyError : ApplyError {
    public readonly Config.ParsingError error;

    public readonly Config.Urls urls;

    public ConfigApplyError(Config.ParsingError error, Config.Urls urls) {
      this.error = error;
      this.urls = urls;
    }

    /// <summary>
    /// Only the parsing error is printed; `urls` is left out.
    /// </summary>
    public override string ToString() => $"{nameof(ConfigApplyError)}[{error}]";
  }
}
