/*
 * Shared helpers for ad network providers. They cover a screen-size tablet test, debug loggers
 * tagged with the network, builders for provider initializer results, and a polling coroutine that
 * writes a boolean into a reactive value. They also register debug console commands that create
 * and drive one banner or interstitial at a time, and build function bundles that let a banner or
 * interstitial answer show, hide and refresh calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Android.Ads;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using DG.Tweening;
using UnityEngine;
using Application = UnityEngine.Application;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;
// ReSharper disable InconsistentNaming

namespace com.beltelor.ObroVia.AdNetworks {
    public class AdNetworkProviderHelpers {
        /// <summary>
        /// Every value of the banner type enum, collected once when the class loads.
        /// </summary>
        public static readonly ImmutableArray<BannerCfg.Type> bannerTypes =
            EnumUtils.GetValues<BannerCfg.Type>().ToImmutableArray();

        public static bool isTablet {
            get {
                // On Android the activity's own answer is used. Elsewhere the physical diagonal is
                // estimated from pixel size divided by dpi.
                if (Application.platform == RuntimePlatform.Android) {
                    return TLPLib.Android.AndroidActivity.isTablet;
                }
                var width = Screen.width / Screen.dpi;
                var height = Screen.height / Screen.dpi;
                var size = Mathf.Sqrt(width*width + height*height);
                if (Log.isDebug) Log.rdebug(
                    "isTablet: w={0} h={1} xdpi={2} ydpi={3} ".format(
                        Screen.width, Screen.height, Screen.dpi, Screen.dpi
                    ) +
                    "size={0} divw={1} divh={2}".format(size, width, height)
                );
                // A diagonal of at least 6 inches counts as a tablet. For example, 1080x1920 at
                // 480 dpi gives 2.25 by 4 inches, about 4.6 diagonal, so not a tablet.
                return size >= 6;
            }
        }

        public static void log<A>(AdNetwork network, string prefix, A a) {
            if (Log.isDebug) Log.rdebug("{0}|{1}: {2}".format(network, prefix, a));
        }
        public static Act<A> loggerAct<A>(AdNetwork network, string prefix) => a => log(network, prefix, a);
        /// <summary>
        /// Wraps the Act delegate from loggerAct in a System.Action for callers that need the
        /// standard delegate type.
        /// </summary>
        public static Action<A> logger<A>(AdNetwork network, string prefix) {
            var logger = loggerAct<A>(network, prefix);
            return a => logger(a);
        }

        public static void log0(AdNetwork network, string prefix) {
            if (Log.isDebug) Log.rdebug("{0}|{1}".format(network, prefix));
        }
        public static Action logger0(AdNetwork network, string prefix) => () => log0(network, prefix);

        // We need this method so compiler can infer ABC in the generic method
        // instead of fully specifying the types.
        public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data) =>
            createData(data, AdNetworkSignals.empty);
        /// <summary>
        /// Pairs the provider data with its signals. The one-argument overload passes empty signals
        /// here.
        /// </summary>
        public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data, AdNetworkSignals signals) =>
            new AdNetworkProvider.Factory<Data>.InitializerResult(data, signals);

        /// <summary> Coroutine which checks check function in intervals and 
        /// returns it's value into rx </summary>
        public static Tpl<IRxVal<bool>, Coroutine> intervalChecker(
            Fn<bool> check, float delayS = 1, float multiplier = 2, float maxDelayS = 60
        ) {
            // Starts false, so subscribers see false until the first check passes.
            var rx = RxRef.a(false);
            var coroutine = ASync.StartCoroutine(
                intervalCheckerCoroutine(rx, check, delayS, multiplier, maxDelayS)
            );
            // The coroutine is returned so the caller can stop it, because its loop has no exit.
            return F.t((IRxVal<bool>) rx, coroutine);
        }

        static IEnumerator intervalCheckerCoroutine(
            IRxRef<bool> rx, Fn<bool> check, float delayS, float multiplier, float maxDelayS
        ) {
            // While the check keeps passing, it is polled again every second.
            var waitWhenHasAd = new WaitForSeconds(1);

            var currentDelay = delayS;
            var currentIdx = 0;

            for (;;) {
                // currentIdx counts consecutive failed checks and goes back to zero on a success.
                currentIdx++;
                if (check()) {
                    rx.value = true;
                    currentIdx = 0;
                    yield return waitWhenHasAd;
                }
                else {
                    rx.value = false;
                    yield return new WaitForSeconds(currentDelay);
                }

                // The delay grows linearly with failures. With the defaults the waits are 1, 2, 4,
                // 6 seconds and so on, and the delay reaches the 60 second cap after 30
                // consecutive failures.
                currentDelay = Math.Min(delayS * multiplier * currentIdx, maxDelayS);
            }
        }

        public static void registerBannerDConsole(
            DConsoleRegistrar r, string name,
            Fn<StandardBanner> create
        ) {
            // Only one banner is tracked at a time. objFn hands the most recently created banner,
            // or none, to every command except Create.
            StandardBanner banner = null;
            var objFn = new HasObjFn<StandardBanner>(() => F.opt(banner));

            r.register("Create " + name, () => banner = create());
            r.register(
                "Load " + name, objFn,
                (StandardBanner b) => b.load()
            );
            // One visibility command is registered for each value in DConsole.bools.
            foreach (var b in DConsole.bools) {
                r.register(
                    "{0} visible={1}".format(name, b),
                    objFn, ban => ban.setVisibility(b)
                );
            }
            r.register("Destroy " + name, objFn, b => {
                    b.destroy();
                    // Clearing the reference means later commands see no banner until Create runs
                    // again.
                    banner = null;
                }
            );
        }

        public static void registerInterstitialDConsole(
            DConsoleRegistrar r, string name, Fn<StandardInterstitial> create
        ) {
            // Follows the same pattern as the banner commands but has no destroy command, so the
            // instance stays until Create replaces it.
            StandardInterstitial interstitial = null;
            var objFn = new HasObjFn<StandardInterstitial>(() => F.opt(interstitial));

            r.register("Create " + name, () => interstitial = create());
            r.register("Load " + name, objFn, a => a.load());
            r.register("{0} ready?".format(name), objFn, a => a.ready);
            r.register("Show " + name, objFn, a => a.show());
        }

        public static BannerFns standardBannerFns(
            AdNetwork NETWORK, StandardBanner banner, Fn<bool> getBannerLoaded
        ) {
            return new BannerFns(NETWORK,
                    showBanner: () => {
                        // Visibility is switched on only when the loaded check passes. The return
                        // value tells the caller whether the banner was shown.
                        var loaded = getBannerLoaded();
                        if (loaded) banner.setVisibility(true);
                        return loaded;
                    },
                    hideBanner: () => banner.setVisibility(false)
            );
        }

        public static InterstitialFns standardInterstitialFns(
            AdNetwork NETWORK, StandardInterstitial interstitial
        ) {
            return new InterstitialFns(NETWORK,
                    refreshInterstitial: () => {
                        // Loads only when nothing is ready, so an ad that is already ready is not
                        // reloaded.
                        if (!interstitial.ready) interstitial.load();
                    },
                    showInterstitial: () => {
                        if (interstitial.ready) {
                            interstitial.show();
                            // Starts loading the next ad right after showing, so a later show can
                            // find one ready.
                            interstitial.load();
                            return Future.successful(true);
                        }

                        // When no ad is ready, it reports false through an already completed
                        // future and does not start a load.
                        return Future.successful(false);
                    }
            );
        }
    }
}
