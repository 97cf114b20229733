/*
 * Starts geocoding and two config downloads in the background, waits for them within time limits,
 * and turns the results into a game config plus delayed-init LORVAREL config and ads subsystems.
 * The startFetchConfigs overloads fill in defaults and end in the last one. That overload starts
 * the geocode future and chains each config fetch after geocoding completes. It then returns a
 * StartFetchConfigsStageResult that holds those futures and the cache blobs. The caller runs
 * waitForGameCfgEnumerator as a coroutine and then calls parseConfigs, which reads whatever has
 * completed by then. initLORVARELAds chains ads setup onto the LORVAREL config subsystem.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Services;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Threads;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using static com.beltelor.ObroVia.Configuration.ITLPConfigFetcherExts;
using static com.beltelor.ObroVia.Configuration.TLPConfigCache;

namespace com.beltelor.ObroVia.Init {
  public static class ObroViaLoader {
    /// <summary>
    /// Waits for the configs to be fetched. Timeout is 120s. Endless if offline.
    /// These parameters have to be so high, because the background timing depends on the request
    /// being completed in a reasonable timeframe.
    /// </summary>
    public static readonly Duration
      DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING = Duration.fromSeconds(120);

    /// <summary>
    /// How long to wait for geocoding to finish when geocoding result was not cached before.
    /// Timeout is 10s. Endless if offline.
    /// </summary>
    public static readonly Duration
      DEFAULT_WAIT_FOR_GEOCODING_NOT_CACHED = Duration.fromSeconds(10);

    /// <summary>
    /// How long to wait for geocoding to finish.
    /// Timeout is 3s. Endless if offline.
    /// </summary>
    public static readonly Duration
      DEFAULT_WAIT_FOR_GEOCODING_CACHED = Duration.fromSeconds(3);

    /// <summary>
    /// How long to wait for config fetching to finish when cache has no prior results for the config.
    /// Timeout is configurable depending on configuration.
    /// Endless if offline.
    /// </summary>
    public static readonly Duration
      DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED = Duration.fromSeconds(10);

    /// <summary>
    /// How long to wait for config fetching to finish when cache has prior results for the config.
    /// Timeout is configurable depending on configuration.
    /// Endless if offline.
    /// </summary>
    public static readonly Duration
      DEFAULT_WAIT_FOR_CONFIGS_CACHED = Duration.fromSeconds(3);

    /// <summary>
    /// Used as the name in fetch analytics and logs for the game config, and by reportConfigState;
    /// CONFIG_NAME_OBROVIA labels the other fetch.
    /// </summary>
    public const string CONFIG_NAME_GAME = "game";
    public const string CONFIG_NAME_OBROVIA = "obrovia";

    /// <summary>
    /// Holds the in-flight geocode and config futures from startFetchConfigs, with the matching
    /// cache blobs. The config blob options are None when startFetchConfigs got no cache.
    /// </summary>
    public struct StartFetchConfigsStageResult {
      public readonly ICachedBlob<GeocodeResult> geocoderCache;
      public readonly Option<ICachedBlob<string>> gameCfgCache, lorvarelCfgCache;
      public readonly Future<Option<GeocodeResult>> geocodeF;
      public readonly Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> gameConfigJsonF, obroViaConfigJsonF;

      public StartFetchConfigsStageResult(
        ICachedBlob<GeocodeResult> geocoderCache, Option<ICachedBlob<string>> gameCfgCache,
        Option<ICachedBlob<string>> lorvarelCfgCache, Future<Option<GeocodeResult>> geocodeF,
        Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> gameConfigJsonF,
        Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> obroViaConfigJsonF
      ) {
        this.geocoderCache = geocoderCache;
        this.gameCfgCache = gameCfgCache;
        this.lorvarelCfgCache = lorvarelCfgCache;
        this.geocodeF = geocodeF;
        this.gameConfigJsonF = gameConfigJsonF;
        this.obroViaConfigJsonF = obroViaConfigJsonF;
      }

      /// <summary>
      /// Maps whether a prior cached result exists to how long a fetch may be waited for.
      /// </summary>
      public delegate Duration ConfigFetchMaxTime(bool isCached);

      /// <summary>
      /// Waits until the game config is fetched or the allowed wait time passes.
      /// </summary>
      public System.Collections.IEnumerator waitForGameCfgEnumerator(
        Duration startRealtime, ConfigFetchMaxTime configFetchMaxTime, LORVARELAnalytics analytics, ILog log,
        [CanBeNull] ITimeContext timeContext = null
      ) {
        // The wait budget adds two delegate calls, one for geocoding and one for the game config,
        // because the config fetch only starts after geocoding completes. Example: with 3s for
        // cached and 10s for not cached, a cached geocode and an uncached game config give
        // 3+10=13s after startRealtime. startRealtime must come from the same time context's
        // passedSinceStartup. With Parts.obrovia_config off, nothing is awaited or reported.
        timeContext = TimeContext.orDefault(timeContext);
        if (Parts.obrovia_config) {
          // A missing cache blob counts as not cached.
          var gameCfgCached = gameCfgCache.exists(_ => _.cached);
          var waitForConfigsS =
            configFetchMaxTime(geocoderCache.cached) + configFetchMaxTime(gameCfgCached);
          // value.isEmpty means the future has not completed; yielding null resumes the loop on
          // the next coroutine step.
          while (
            gameConfigJsonF.value.isEmpty
            && timeContext.passedSinceStartup - startRealtime <= waitForConfigsS
          ) yield return null;
          // Reported even when the wait ran out, in which case the state is "not loaded".
          reportConfigState(CONFIG_NAME_GAME, gameConfigJsonF, gameCfgCached, log, analytics);
        }
      }

      public IParseConfigsStageResult<GameCfg> parseConfigs<GameCfg>(
        string noAdsSku, Fn<IConfig, GameCfg> gameCfgReader, GameCfg defaultGameCfg,
        LORVARELAnalytics analytics, ILog log, ITiming timing = null
      ) {
        timing = timing ?? TimingNoOp.instance;
        timing = timing.ifLogLevel(Log.Level.debug, log);

        // Empty both when geocoding has not completed yet and when it completed with no result.
        var geocodeOpt = geocodeF.value.flatten();
        // Lambdas inside a struct cannot capture this, so the fields are reached through this
        // copy.
        var self = this;

        // ObroVia config
        var lorvarelConfigSubsystem = DelayedInitSubsystem.apply(
          self.obroViaConfigJsonF.dropError(),
          () => self.lorvarelCfgCache.flatMap(blob => blob.read(log)),
          cfgSrc => {
            // Runs with a config source that was either fetched or read from the cache blob by the
            // fallback above. The source is written back to the blob only when parsing succeeds.
            timing.openScope("LORVARELConfig");
            var ret = parseAndCacheConfig(
              cfgSrc, cfg => new LORVARELConfig(cfg, geocodeOpt, noAdsSku, timing), self.lorvarelCfgCache, log, timing
            );
            var hasCached = self.lorvarelCfgCache.exists(_ => _.cached);
            analytics.report(new AE_Loader_InitCfg_ObroVia(hasCached));
            // Forces a garbage collection once the LORVAREL config has been built, before the
            // timing scope closes.
            GC.Collect();
            timing.closeScope();
            return ret;
          }, "LORVARELConfig", log
        );

        // Game config
        var gameCfg = 
          getOrTryRecoverFromCache(self.gameConfigJsonF.value, gameCfgCache, log)
          .flatMap(cfgSrc => parseAndCacheConfig(cfgSrc, gameCfgReader, self.gameCfgCache, log, timing))
          .getOrElse(defaultGameCfg);
        // The game config is resolved right away: a successful fetch is used first, otherwise the
        // cache blob, otherwise defaultGameCfg. A fetched config that fails to parse goes straight
        // to defaultGameCfg; the cache is not tried in that case.
        return new ParseConfigsStageResult<GameCfg>(lorvarelConfigSubsystem, gameCfg, geocodeOpt);
      }

      /// <summary>
      /// The analytics event is always sent; the log line only at info level. An unfinished future
      /// reads "not loaded", a failure "error: …", and a success "loaded".
      /// </summary>
      static void reportConfigState(
        [NotNull] string name, [NotNull] Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> configF,
        bool hasCached, [NotNull] ILog log, [NotNull] LORVARELAnalytics analytics
      ) {
        analytics.report(new AE_Loader_ReportConfigState(name, configF.value, hasCached));
        if (log.isInfo()) {
          string state = configF.value.fold("not loaded", either => either.fold(
            err => $"error: {err}", _ => "loaded"
          ));
          log.info($"Config {name}: {state}");
        }
      }

      /// <summary>
      /// A Left result is logged as an error with the report URL and version. A Right result is
      /// logged with its value at verbose level, or without it at debug level. Only the parsed
      /// value is returned, so any error becomes None.
      /// </summary>
      static Option<A> parseConfig<A>(
        [NotNull] ConfigJsonWithSource cfgSrc, Fn<IConfig, A> reader, [NotNull] ILog log, [NotNull] ITiming timing
      ) {
        var either = cfgSrc.apply(new ConfigParser<A>(
          cfg => cfg.tryRead(() => reader(cfg))
        ), timing);
        foreach (var value in either.leftValue) log.error(
          $"Error while reading config from {cfgSrc.urls.reportUrl} {cfgSrc.version}: {value}"
        );
        foreach (var value in either.rightValue)
          if (log.isVerbose())
            log.verbose($"Config {typeof(A)} {cfgSrc.version} from {cfgSrc.urls.fetchUrl} read: {value}");
          else if (log.isDebug())
            log.debug($"Config {typeof(A)} {cfgSrc.version} from {cfgSrc.urls.fetchUrl} read");
        return either.rightValue;
      }

      /// <summary>
      /// Parsing and caching are timed in separate scopes. The raw cfgSrc, not the parsed value, is
      /// stored, and only after a successful parse. A config that cannot be parsed therefore never
      /// replaces what the blob already holds.
      /// </summary>
      static Option<A> parseAndCacheConfig<A>(
        [NotNull] ConfigJsonWithSource cfgSrc, Fn<IConfig, A> reader,
        Option<ICachedBlob<string>> cacheBlobOpt, [NotNull] ILog log, [NotNull] ITiming timing
      ) {
        timing.openScope("parse cfg");
        var parsed = parseConfig(cfgSrc, reader, log, timing);
        timing.closeScope();

        timing.openScope("cache cfg");
        if (parsed.isDefined) {
          foreach (var cacheBlob in cacheBlobOpt) {
            cacheBlob.store(cfgSrc, log);
          }
        }
        else {
          if (log.isDebug())
            log.debug($"Not caching to {cacheBlobOpt}, because config couldn't be parsed.");
        }
        timing.closeScope();

        return parsed;
      }

      /// <summary>
      /// A completed, successful fetch wins. A failed or still-pending fetch falls back to reading
      /// the blob. With no blob the result is None.
      /// </summary>
      static Option<ConfigJsonWithSource> getOrTryRecoverFromCache(
        Option<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> configOpt,
        Option<ICachedBlob<string>> cachedBlobOpt,
        [NotNull] ILog log
      ) {
        foreach (var config in configOpt)
        foreach (var cfgSrc in config.rightValue)
          return cfgSrc.some();

        foreach (var cacheBlob in cachedBlobOpt)
          return cacheBlob.read(log);
        return Option<ConfigJsonWithSource>.None;
      }
    }

    /// <summary>
    /// GameCfg is covariant, so a result for a derived config type can be used where a base type is
    /// expected.
    /// </summary>
    public interface IParseConfigsStageResult<out GameCfg> {
      [NotNull] IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem { get; }
      [CanBeNull] GameCfg gameCfg { get; }
      [NotNull] Option<GeocodeResult> geocodeOpt { get; }

      [NotNull] IDelayedInitSubsystem<LORVARELAds> initLORVARELAds(
        [NotNull] ObroVia obrovia, Option<ITiming> timing, Option<LORVARELAds> editorLORVARELAds, [NotNull] ILog log
      );
    }

    public class ParseConfigsStageResult<GameCfg> : IParseConfigsStageResult<GameCfg> {
      public IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem { get; }
      public GameCfg gameCfg { get; }
      public Option<GeocodeResult> geocodeOpt { get; }

      public ParseConfigsStageResult(
        IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem, GameCfg gameCfg, Option<GeocodeResult> geocodeOpt
      ) {
        this.lorvarelCfgSubsystem = lorvarelCfgSubsystem;
        this.gameCfg = gameCfg;
        this.geocodeOpt = geocodeOpt;
        // Each instance adds its own debug console handler from the constructor.
        registerSubsystemToDConsole("lorvarelCfgSubsystem", lorvarelCfgSubsystem);
      }

      /// <summary>
      /// The registrations run on every console show. "current" shows the subsystem future's value,
      /// and "try init" calls tryInit.
      /// </summary>
      void registerSubsystemToDConsole<A>(string name, IDelayedInitSubsystem<A> subsystem) {
        DConsole.instance.onShow += dc => {
          var reg = dc.registrarFor(name);
          reg.register("current", () => subsystem.future.value);
          reg.register("try init", subsystem.tryInit);
        };
      }

      public IDelayedInitSubsystem<LORVARELAds> initLORVARELAds(
        ObroVia obrovia, Option<ITiming> timing, Option<LORVARELAds> editorLORVARELAds, ILog log
      ) {
        // With Parts.obrovia_ads off, the input future is unfulfilled and the fallback yields
        // none, so ads never start. Otherwise ads start once the LORVAREL config subsystem's
        // future completes.
        var subsystem = DelayedInitSubsystem.apply(
          Parts.obrovia_ads ? lorvarelCfgSubsystem.future : Future<LORVARELConfig>.unfulfilled, F.none<LORVARELConfig>,
          (cfg => {
            var ret = LORVARELAdsInitializer.initialize(cfg, obrovia.analytics, obrovia.iab, timing, editorLORVARELAds).some();
            GC.Collect();
            return ret;
          }), "tlpads", log
        );
        // The ads subsystem is registered to the debug console just like the config subsystem.
        registerSubsystemToDConsole("lorvarelAdsSubsystem", subsystem);
        return subsystem;
      }
    }

    /// <summary>
    /// Fetches from the production config URLs.
    /// </summary>
    public static StartFetchConfigsStageResult startFetchConfigs(
      CfgVer gameCfgVer, LORVARELAnalytics analytics, [NotNull] ILog log
    ) {
      return startFetchConfigs(gameCfgVer, ConfigUrls.PRODUCTION_URLS, analytics, log);
    }

    /// <summary>
    /// Uses the default 120s background fetch timeout and the 3s cached and 10s uncached geocoding
    /// waits.
    /// </summary>
    public static StartFetchConfigsStageResult startFetchConfigs(
      CfgVer gameCfgVer, ConfigUrls urls, LORVARELAnalytics analytics, [NotNull] ILog log
    ) {
      return startFetchConfigs(
        DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING,
        DEFAULT_WAIT_FOR_GEOCODING_CACHED,
        DEFAULT_WAIT_FOR_GEOCODING_NOT_CACHED,
        gameCfgVer, urls, analytics, log
      );
    }

    /// <summary>
    /// Uses the persistent string cache, and the real geocoder and fetcher when the config part is
    /// enabled.
    /// </summary>
    public static StartFetchConfigsStageResult startFetchConfigs(
      Duration waitForBackgroundFetchForCaching, Duration waitForGeocodingCachedDuration,
      Duration waitForGeocodingNoCachedDuration, CfgVer gameCfgVer, ConfigUrls configUrls,
      LORVARELAnalytics analytics, [NotNull] ILog log
    ) {
      // With Parts.obrovia_config off, a no-op geocoder and fetcher are used. The real geocoder's
      // cache blob and the persistent string cache are passed either way.
      return startFetchConfigs(
        waitForBackgroundFetchForCaching, waitForGeocodingCachedDuration, waitForGeocodingNoCachedDuration,
        gameCfgVer, configUrls, analytics,
        PersistentDataCache.stringInstance,
        Parts.obrovia_config ? (ITLPGeocoder) LORVARELGeocoder.instance : LORVARELGeocoderNoOp.instance,
        LORVARELGeocoder.cache.optToCachedBlob<GeocodeResult>(),
        Parts.obrovia_config ? (ITLPConfigFetcher) LORVARELConfigFetcher.instance : LORVARELConfigFetcherNoOp.instance, 
        log
      );
    }

    public static StartFetchConfigsStageResult startFetchConfigs(
      Duration waitForBackgroundFetchForCaching,
      Duration waitForGeocodingCached, Duration waitForGeocodingNotCached,
      CfgVer gameCfgVer, ConfigUrls urls, LORVARELAnalytics analytics,
      Option<ICache<string>> cacheOpt,
      ITLPGeocoder geocoder, ICachedBlob<GeocodeResult> geocoderCache, 
      ITLPConfigFetcher cfgFetcher, ILog log,
      [CanBeNull] ITimeContext timeContextOrNull = null
    ) {
      // Called before any future is created here.
      OnMainThread.init();
      var timeContext = TimeContext.orDefault(timeContextOrNull);
      var geocodeF = fetchGeocode(
        waitForBackgroundFetchForCaching, waitForGeocodingCached, waitForGeocodingNotCached,
        analytics, geocoder, geocoderCache, log, timeContext
      );
      // The game fetch receives the geocode result, which may be None, and uses the background
      // timeout as its own request timeout.
      var gameConfigJsonF = fetchConfig(
        CONFIG_NAME_GAME, log, analytics, geocodeF, timeContext, _geocodeOpt => {
          var urlsGame = urls.game;
          var ret = cfgFetcher.fetch(gameCfgVer, _geocodeOpt, waitForBackgroundFetchForCaching, urlsGame);
          if (log.isDebug()) log.debug(
            $"Fetching game configs for {gameCfgVer}, {_geocodeOpt}, " +
            $"timeout={waitForBackgroundFetchForCaching} from {urlsGame.asString()}"
          );
          return ret;
        }
      );
      // The ObroVia config is fetched the same way from urls.obroVia, also after geocoding.
      var obroViaConfigJsonF = fetchConfig(
        CONFIG_NAME_OBROVIA, log, analytics, geocodeF, timeContext,
        _geocodeOpt => cfgFetcher.fetchObroViaCfg(waitForBackgroundFetchForCaching, urls.obroVia, _geocodeOpt)
      ); 
      
      // Cache blob names include the config version and a per-config prefix. A version change
      // therefore reads a different blob, and the game and LORVAREL configs never share one.
      return new StartFetchConfigsStageResult(
        geocoderCache, cacheOpt.map(c => c.blobFor($"game-{cacheFileNameFor(gameCfgVer)}")),
        cacheOpt.map(c => c.blobFor($"lorvarel-{cacheFileNameFor(LORVARELConfig.cfgVer)}")),
        geocodeF, gameConfigJsonF, obroViaConfigJsonF
      );
    }

    /// <summary>
    /// The config fetch is chained on geocodeF, so the timing it reports starts when geocoding
    /// completes, not when startFetchConfigs was called. The host and duration are reported only on
    /// success; a failure is reported without data.
    /// </summary>
    [NotNull] static Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>> fetchConfig(
      [NotNull] string name, [NotNull] ILog log, [NotNull] LORVARELAnalytics analytics,
      [NotNull] Future<Option<GeocodeResult>> geocodeF, [NotNull] ITimeContext timeContext,
      [NotNull] Fn<Option<GeocodeResult>, Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithSource>>> fetch
    ) => geocodeF.flatMap(geocodeOpt => {
      var startTime = timeContext.passedSinceStartup;
      var ret = fetch(geocodeOpt);
      ret.onComplete(e => {
        var time = timeContext.passedSinceStartup - startTime;
        analytics.report(new AE_Loader_ConfigFetchInBackground(name, 
          e.rightValue.map(cfg => new AE_Loader_ConfigFetchInBackground.Data(cfg.urls.reportUrl.Host, time))
        ));
        e.voidFold(fail => {
          if (log.isInfo()) log.info($"Config {name} fetch failed in {time}: {fail}");
        }, _ => {
          if (log.isInfo()) log.info($"Config {name} fetch completed in {time}");
        });
      });
      return ret;
    });

    /// <summary>
    /// Geocoding runs once in the background with the long caching timeout. The foreground future
    /// waits only waitForCached or waitForNotCached, then falls back to the cache.
    /// </summary>
    [NotNull] static Future<Option<GeocodeResult>> fetchGeocode(
      Duration waitForBackgroundFetchForCaching, Duration waitForCached, Duration waitForNotCached,
      [NotNull] LORVARELAnalytics analytics, [NotNull] ITLPGeocoder geocoder,
      [NotNull] ICachedBlob<GeocodeResult> cache, [NotNull] ILog log, [NotNull] ITimeContext timeContext
    ) {
      var fetchStartTime = timeContext.passedSinceStartup;
      var geocodeServiceBackgroundF = geocoder.fetch(waitForBackgroundFetchForCaching, log);
      geocodeServiceBackgroundF.onComplete(e => {
        var time = timeContext.passedSinceStartup - fetchStartTime;
        analytics.report(new AE_Loader_GeocodingInBackground(
          e.rightValue.map(withUrl => new AE_Loader_GeocodingInBackground.Data(withUrl.url, time))
        ));
        e.voidFold(err => {
          if (log.isInfo())
            log.info($"Geocoding failed in {time}: {err}");
        }, withUrl => {
          if (log.isInfo())
            log.info($"Geocoding suceeded in {time}: {withUrl}");
        });
      });
      var geocodeServiceF = geocodeServiceBackgroundF.flatMap(e => {
        var opt = e.rightValue;
        return opt.map(withUrl => withUrl.value.toGeocodeResult).toFuture();
      });
      // Any Android country code becomes a result right away. Its zip code is a future filled
      // later from the geocoding service's response.
      var androidF = geocoder.androidCountryCode.map(code =>
        new GeocodeResult(GeocodeResult.Source.Android, code, geocodeServiceBackgroundF.flatMap(e => {
          var opt = e.rightValue;
          return opt.flatMap(withUrl => withUrl.value.zipCode).toFuture();
        }))
      );
      var cached = cache.cached;
      // Example with the defaults: a prior cached result allows 3s, no cached result allows 10s.
      var waitFor = cached ? waitForCached : waitForNotCached;
      // Whichever source completes first supplies the geocode result.
      var geocodeBackgroundF = Future.firstOf(new[] { androidF, geocodeServiceF });
      // The background result is stored in the cache even if it arrives after the foreground wait
      // has given up, so a later run can read it.
      geocodeBackgroundF.onComplete(r => {
        cache.store(r);
        analytics.report(new AE_Loader_GeocodeCacheUpdate(r));
        if (log.isDebug())
          log.debug($"Background geocoding successful: {r}");
      });
      // On timeout, leftValue holds the waited duration and rightValue is empty, so the last
      // cached value is used instead.
      var geocodeF = geocodeBackgroundF.timeout(waitFor, timeContext).map(e => {
        analytics.report(new AE_Loader_GeocodingInForeground(
          cached, e.rightValue.map(_ => timeContext.passedSinceStartup - fetchStartTime)
        ));
        // Read from the cache only when needed; an unreadable cache entry gives None.
        var defaultF = F.lazy(() => cache.read().flatMap(_ => _.toOption));
        foreach (var duration in e.leftValue) {
          if (log.isInfo()) log.info(
            $"Wait for geocoding result expired after {duration}, using last value " +
            $"from cache: {defaultF.get}"
          );
        }

        var result = e.rightValue;
        // The fresh result is preferred; the cached value is used only when that result is empty.
        return result || defaultF.get;
      });
      // Shows the cache and the current state of each intermediate future in the debug console.
      DConsole.instance.onShow += dc => {
        var reg = dc.registrarFor("Loader Geocoding");
        reg.register("cache", () => cache);
        reg.register("geocodeServiceBackgroundF", () => geocodeServiceBackgroundF.ToString());
        reg.register("androidF", () => androidF.ToString());
        reg.register("geocodeServiceF", () => geocodeServiceF.ToString());
        reg.register("geocodeBackgroundF", () => geocodeBackgroundF.ToString());
        reg.register("geocodeF", () => geocodeF.ToString());
      };
      return geocodeF;
    }
  }
}
