/*
 * Wraps a native Android ad and analytics SDK reached through the SydaTec.NAZARASDK bindings. init
 * may show a permission dialog and then asks for permissions, and the resulting callbacks chain
 * into API initialization, mediation setup and a repeating video-availability poll. Two callback
 * classes receive native ad events, move them onto the Unity main thread, re-raise them as C#
 * events and publish an AdCloseResult whenever an ad ends, along with any error seen since the
 * previous close. showAd and showVideo subscribe to that close stream before asking the SDK to
 * display, so each result reaches the caller's analytics callback. On non-Android platforms the
 * callbacks are never created, and the public entry points return early or report nothing
 * available.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.java.lang;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code {
  public static class BeltarixApi {
    /// <summary>
    /// Receives native video-ad callbacks. Every handler posts its work through ASync.OnMainThread,
    /// so subscribers and errorInBetween are only touched from main-thread work. Finished, closed
    /// and skipped each count as the end of an ad and push one AdCloseResult.
    /// </summary>
    public class BeltarixVideoCallback : SydaTec.VideoCallback {
      private readonly Subject<AdCloseResult> _onAdClosed = 
        new Subject<AdCloseResult>();
      public com.beltelor.TLPLib.Reactive.IObservable<AdCloseResult> onAdClosed => _onAdClosed;
      /// <summary>
      /// Holds the most recent error map reported since the last close; the constructor's
      /// subscription clears it after every close result.
      /// </summary>
      private Option<AndroidJavaObject> errorInBetween;

      public override void onDownloadCompleted(AndroidJavaObject map) =>
        ASync.OnMainThread(() => downloadCompleted?.Invoke(map));

      public override void onAdFinished(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          adFinished?.Invoke(map);
          // The result is built from errorInBetween before the push, so the reset subscriber
          // cannot erase the error from the result being delivered.
          _onAdClosed.push(new AdCloseResult(AdCloseReason.Finished, map, errorInBetween));
        });

      public override void onClosed(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          closed?.Invoke(map);
          _onAdClosed.push(new AdCloseResult(AdCloseReason.Closed, map, errorInBetween));
        });

      public override void onAdSkipped(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          adSkipped?.Invoke(map);
          _onAdClosed.push(new AdCloseResult(AdCloseReason.Skipped, map, errorInBetween));
        });

      public override void onErrorReceived(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          errorReceived?.Invoke(map);
          // An error does not end the ad by itself; it is remembered and attached to the next
          // Finished, Closed or Skipped result.
          errorInBetween = map.some();
        });

      public override void onAdCompleted(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adCompleted?.Invoke(map));

      public override void onAdRequestSend(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adRequestSend?.Invoke(map));

      public override void onAdStarted(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adStarted?.Invoke(map));

      public override void onShowVideo(AndroidJavaObject map) => 
        ASync.OnMainThread(() => showVideo?.Invoke(map));

      public event Action<AndroidJavaObject> downloadCompleted;
      public event Action<AndroidJavaObject> adFinished;
      public event Action<AndroidJavaObject> closed;
      public event Action<AndroidJavaObject> errorReceived;
      public event Action<AndroidJavaObject> adSkipped;
      public event Action<AndroidJavaObject> adCompleted;
      public event Action<AndroidJavaObject> adRequestSend;
      public event Action<AndroidJavaObject> adStarted;
      public event Action<AndroidJavaObject> showVideo;

      public BeltarixVideoCallback() {
        // Clears the stored error after every close result, so an error from one ad is not
        // reported with the next.
        onAdClosed.subscribe(_ => errorInBetween = errorInBetween.none);
      }
    }

    /// <summary>
    /// Follows the same pattern as the video callback, but for interstitials only onClosed ends an
    /// ad, so every result it pushes has reason Closed.
    /// </summary>
    public class BeltarixInterstitialCallback : SydaTec.InterstitialCallback {
      private readonly Subject<AdCloseResult> 
        _onAdClosed = new Subject<AdCloseResult>();

      public com.beltelor.TLPLib.Reactive.IObservable<AdCloseResult> onAdClosed => _onAdClosed;
      private Option<AndroidJavaObject> errorInBetween;

      public override void onAdLoaded(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adLoaded?.Invoke(map));

      public override void onAdClicked(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adClicked?.Invoke(map));

      public override void onErrorReceived(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          errorReceived?.Invoke(map);
          errorInBetween = map.some();
        });

      public override void onClosed(AndroidJavaObject map) => 
        ASync.OnMainThread(() => {
          closed?.Invoke(map);
          _onAdClosed.push(new AdCloseResult(AdCloseReason.Closed, map, errorInBetween));
        });

      public override void onAdRequestSend(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adRequestSend?.Invoke(map));

      public override void onAdOpened(AndroidJavaObject map) => 
        ASync.OnMainThread(() => adOpened?.Invoke(map));

      public override void onShowAd(AndroidJavaObject map) => 
        ASync.OnMainThread(() => showAd?.Invoke(map));

      public event Action<AndroidJavaObject> adLoaded;
      public event Action<AndroidJavaObject> adClicked;
      public event Action<AndroidJavaObject> errorReceived;
      public event Action<AndroidJavaObject> closed;
      public event Action<AndroidJavaObject> adRequestSend;
      public event Action<AndroidJavaObject> adOpened;
      public event Action<AndroidJavaObject> showAd;

      public BeltarixInterstitialCallback() {
        onAdClosed.subscribe(_ => errorInBetween = errorInBetween.none);
      }
    }

    /// <summary>
    /// Java proxy implementing DialogInterface.OnClickListener for the permission dialog's button.
    /// onClick is invoked from the Java side, so it cancels the dialog there and hands the C#
    /// callback to the Unity main thread.
    /// </summary>
    class OnClickListener : JavaProxy {
      private readonly Action callback;

      public OnClickListener(Action callback) 
      : base("android.content.DialogInterface$OnClickListener") {
        this.callback = callback;
      }

      public void onClick(AndroidJavaObject dialog, int which) {
        dialog.Call("cancel");
        ASync.OnMainThread(callback);
      }
    }

    public enum AdCloseReason { Finished, Closed, Skipped }

    public struct AdCloseResult {
      public readonly AdCloseReason reason;
      public readonly string adNetwork;
      public readonly Option<string> errorInBetween;

      /// <summary>
      /// Reads the network name and the error message from the native maps. The defaults are set
      /// before the try, so if any Java call throws, the result keeps "N/A" and no error instead of
      /// failing. reason is assigned after the try and is always set.
      /// </summary>
      public AdCloseResult(
        AdCloseReason reason, AndroidJavaObject map, Option<AndroidJavaObject> errorMap
      ) {
        adNetwork = "N/A";
        errorInBetween = F.none<string>();

        try {
          adNetwork = map.Call<string>("get", "Ad Network");
          // Runs at most once, and only when an error was recorded since the last close.
          foreach (var errorM in errorMap)
            errorInBetween = errorM.Call<string>("get", "Error Msg").nonEmptyOpt();
        }
        catch (Exception e) { Log.error(e); }

        this.reason = reason;
      }

      public override string ToString() { return $"{nameof(reason)}: {reason}, {nameof(adNetwork)}: {adNetwork}, {nameof(errorInBetween)}: {errorInBetween}"; }
    }

    /// <summary>
    /// Both stay null off Android; each public method that shows an ad checks the platform before
    /// touching them.
    /// </summary>
    private static readonly BeltarixVideoCallback videoCallback;
    private static readonly BeltarixInterstitialCallback interstitialCallback;

    /// <summary>
    /// Holds the last result of the background poll started by onApiInit; it is false until the
    /// first poll completes, and always false off Android.
    /// </summary>
    private static readonly IRxRef<bool> _videoAvailable = RxRef.a(false);
    public static IRxVal<bool> videoAvailable => _videoAvailable;

    static BeltarixApi() {
      if (Application.platform != RuntimePlatform.Android) return;
      videoCallback = new BeltarixVideoCallback();
      interstitialCallback = new BeltarixInterstitialCallback();
    }

    private static bool inited = false;

    /// <summary>
    /// Meant to be called once; a repeated call logs an error but still invokes onInit, so the
    /// caller is not left waiting. On Android, onInit runs once the permission request has been
    /// issued (after the dialog's OK when the dialog is shown), not once permission is granted. SDK
    /// setup then continues through onAskPermission.
    /// </summary>
    public static void init(Action onInit) {
      if (inited) {
        Log.error($"{nameof(BeltarixApi)}.{nameof(init)} called multiple times");
        onInit();
      }
      else {
        inited = true;
        if (Application.platform != RuntimePlatform.Android) { onInit(); }
        else {
          var observer = new SydaTec.AskPermissionObserver();
          observer.onAskPermissionCalled += onAskPermission;

          // Because && binds tighter than ||, the dialog appears when a permission question is
          // needed, or when some permission is missing during the first session.
          if (
            PermissionsTester.needsPermissionQuestion() || 
            !PermissionsTester.hasAllPermissions() && DrasatorPrefs.instance.isFirstSession
          ) {
            createAndroidDialog(
              title: "Permissions Required",
              message: "Thank you for installing!\n\n" + 
                "This game is Ad Suppported and Ad revenue helps us build and sustain good games for you!\n\n" + 
                "List of permissions:\n\n" +
                $"·Device Location - to serve you location specific orders/ads\n\n" +
                $"·External Storage - to serve you rewarded ads to earn fuel\n\n" +
                $"·Record Audio - to serve media consumption specific ads\n\n" +
                $"For more information, please read the Play Store Description.",
              yes: "OK",
              onClick: () => {
                SydaTec.NAZARASDK.Util.askPermission(AndroidActivity.activity, observer);
                onInit();
              }
            );
          }
          else {
            SydaTec.NAZARASDK.Util.askPermission(AndroidActivity.activity, observer);
            onInit();
          }

          // Adds debug-console commands each time the console is shown. They call the SDK directly
          // without platform checks, which works because this handler is only attached on the
          // Android path.
          DConsole.instance.onShow += dc => {
            var r = dc.registrarFor(nameof(BeltarixApi));
            r.register("isVideoAvailable", SydaTec.NAZARASDK.Mediation.isVideoAvailable);
            r.register("videoAvailable rxref", () => videoAvailable);
            r.register("showVideo", SydaTec.NAZARASDK.Mediation.showVideo);
            r.register("isAdReady", SydaTec.NAZARASDK.Mediation.isAdReady);
            r.register("showAd", SydaTec.NAZARASDK.Mediation.showAd);

            // We can't call things that have a (bool) parameter variant
            r.register("onAskPermission(true)", () => onAskPermission(true));
            r.register("onApiInit(true)", () => onApiInit(true, ""));
          };

          // In debug builds every native callback is logged together with the map's Java toString
          // output.
          if (Log.isDebug) {
            Func<string, Action<AndroidJavaObject>> logVideo = 
              s => map => Log.rdebug($"BeltarixApi videoCallback: {s} map: {map.Call<string>("toString")}");
            Func<string, Action<AndroidJavaObject>> logInterstitial = 
              s => map => Log.rdebug($"BeltarixApi interstitialCallback: {s} map: {map.Call<string>("toString")}");
            videoCallback.adFinished += logVideo("adFinished");
            videoCallback.closed += logVideo("closed");
            videoCallback.downloadCompleted += logVideo("downloadCompleted");
            videoCallback.errorReceived += logVideo("errorReceived");
            videoCallback.adSkipped += logVideo("adSkipped");
            videoCallback.adCompleted += logVideo("adCompleted");
            videoCallback.adRequestSend += logVideo("adRequestSend");
            videoCallback.adStarted += logVideo("adStarted");
            videoCallback.showVideo += logVideo("showVideo");
            interstitialCallback.adClicked += logInterstitial("adClicked");
            interstitialCallback.adLoaded += logInterstitial("adLoaded");
            interstitialCallback.closed += logInterstitial("closed");
            interstitialCallback.errorReceived += logInterstitial("errorReceived");
            interstitialCallback.adRequestSend += logInterstitial("adRequestSend");
            interstitialCallback.adOpened += logInterstitial("adOpened");
            interstitialCallback.showAd += logInterstitial("showAd");
          }
        }
      }
    }

    /// <summary>
    /// Builds and shows a native AlertDialog on the Android UI thread. It is not cancelable, so the
    /// button is the only way to dismiss it. If building or showing throws, onClick runs directly,
    /// so init still reaches onInit.
    /// </summary>
    private static void createAndroidDialog(string title, string message, string yes, Action onClick) {
      AndroidActivity.runOnUI(() => {
        try {
          var builder = Droid.jo(
            "android.app.AlertDialog$Builder", AndroidActivity.activity.java
            );
          Droid.cjo(builder, "setTitle", title);
          Droid.cjo(builder, "setMessage", message);
          Droid.cjo(builder, "setPositiveButton", yes, new OnClickListener(onClick));
          Droid.cjo(builder, "setCancelable", false);
          var dialog = Droid.cjo(builder, "create");
          dialog.Call("show");
        }
        catch (Exception e) { Log.error(e); onClick(); }
      });
    }

    /// <summary>
    /// Called by the permission observer. The success flag is only logged, and API initialization
    /// starts either way; its result arrives in onApiInit.
    /// </summary>
    static void onAskPermission(bool success) {
      if (Log.isDebug) Log.rdebug($"{nameof(BeltarixApi)}.{nameof(onAskPermission)}" 
      + $"({nameof(success)}:[{success}])");
      var apiInitObserver = new SydaTec.InitApiObserver();
      apiInitObserver.onApiInitCalled += onApiInit;
      SydaTec.NAZARASDK.Api.apiInit(apiInitObserver);
    }

    /// <summary>
    /// Last step of the init chain: registers both callback objects with mediation whatever success
    /// says, then starts the availability poll on the main thread. Each call starts another
    /// independent poll loop.
    /// </summary>
    private static void onApiInit(bool success, string message) {
      if (Log.isDebug) Log.rdebug($"{nameof(BeltarixApi)}.{nameof(onApiInit)}" 
      + $"({nameof(success)}:[{success}], {nameof(message)}:[{message}])");
      SydaTec.NAZARASDK.Mediation.init(
        AndroidActivity.activity, videoCallback, interstitialCallback
        );
      ASync.OnMainThread(getVideoAvailable, true);
    }

    /**
     * NPE unity crashes that normally needs this workaround if `isVideoAvailable` is ran from main thread
     **/
    private static void getVideoAvailable() {
      // The availability check runs on a Java thread. Its result is written to the RxRef on the
      // main thread, which then schedules the next poll after a delay of 10, so the loop keeps
      // repeating.
      new JThread(() => {
        var available = SydaTec.NAZARASDK.Mediation.isVideoAvailable();
        ASync.OnMainThread(() => {
          _videoAvailable.value = available;
          ASync.WithDelay(10, getVideoAvailable);
        }, true);
      }).start();  
    }

    /// <summary>
    /// Subscribes reportAnalytics for exactly one close result before asking the SDK to show, so
    /// this ad's close is not missed; setAdInvokedToTrue runs before the show call. Off Android,
    /// neither callback is invoked.
    /// </summary>
    public static void showAd(Action setAdInvokedToTrue, Act<AdCloseResult> reportAnalytics) {
      if (Application.platform != RuntimePlatform.Android) return;
      interstitialCallback.onAdClosed.subscribeForOneEvent(reportAnalytics);
      setAdInvokedToTrue();
      SydaTec.NAZARASDK.Mediation.showAd();
    }

    public static bool isAdAvailable() {
      if (Application.platform != RuntimePlatform.Android) return false;
      return SydaTec.NAZARASDK.Mediation.isAdReady();
    }

    /// <summary>
    /// Queries the SDK synchronously on the calling thread, without the background thread used by
    /// the poll behind videoAvailable.
    /// </summary>
    public static bool isVideoAvailable() {
      if (Application.platform != RuntimePlatform.Android) return false;
      return SydaTec.NAZARASDK.Mediation.isVideoAvailable();
    }

    public static Future<AdCloseResult> showVideo(
      Action setAdInvokedToTrue, Act<AdCloseResult> reportAnalytics
    ) {
      // Off Android the returned future never completes, and neither callback is invoked.
      if (Application.platform != RuntimePlatform.Android) return Future<AdCloseResult>.unfulfilled;
      videoCallback.onAdClosed.subscribeForOneEvent(reportAnalytics);
      // The future and the analytics subscription are both created before showVideo, so both
      // receive the same close result.
      var fut = videoCallback.onAdClosed.toFuture();
      setAdInvokedToTrue();
      SydaTec.NAZARASDK.Mediation.showVideo();
      fut.onComplete(reason => {
        if (Log.isDebug) Log.rdebug("BeltarixApi showVideo result: " + reason);
      });
      return fut;
    }
  }

  /// <summary>
  /// Holds an event name and its parameter map, each set once in the constructor, for logTDEvent to
  /// send.
  /// </summary>
  public class BeltarixTDEvent : IBeltarixTDEvent {
    public string eventName { get; }
    public IDictionary<string, string> beltarixParams { get; }

    public BeltarixTDEvent(
      string eventName, IDictionary<string, string> beltarixParams
    ) {
      this.eventName = eventName;
      this.beltarixParams = beltarixParams;
    }
  }

  /// <summary>
  /// Decorator that always forwards to the backing analytics first, then mirrors matching events to
  /// Beltarix TD and Flurry.
  /// </summary>
  public class BeltarixTLPAnalytics : LORVARELAnalytics {
    private readonly LORVARELAnalytics backing;
    public BeltarixTLPAnalytics(LORVARELAnalytics backing) { this.backing = backing; }
    /// <summary>
    /// The four type checks are independent, so an event implementing several interfaces is logged
    /// through each one it matches. A failed cast gives null, which F.opt turns into an empty
    /// option, so that loop body is skipped.
    /// </summary>
    public void report(IBaseAnalyticsEvent data, bool skipWhitelist = false) {
      backing.report(data, skipWhitelist);
      foreach (var events in F.opt(data as IBeltarixTDEvents))
      foreach (var e in events.beltarixTdEvents) logTDEvent(e);
      foreach (var beltarixEvent in F.opt(data as IBeltarixTDEvent)) logTDEvent(beltarixEvent);
      foreach (var events in F.opt(data as IFlurryEvents))
      foreach (var e in events.flurryEvents) logFlurryEvent(e);
      foreach (var flurryEvent in F.opt(data as IFlurryEvent)) logFlurryEvent(flurryEvent);
    }
    /// <summary>
    /// Off Android nothing is sent. An empty parameter map selects the TDLogEvent overload that
    /// takes only the name.
    /// </summary>
    private void logTDEvent(IBeltarixTDEvent e) {
      if (Application.platform != RuntimePlatform.Android) return;
      var p = e.beltarixParams;
      if (Log.isDebug) {
        Log.rdebug($"TD event {e.eventName} : {p.mkString(',')}");
      }
      if (p.isEmpty()) SydaTec.NAZARASDK.Analytics.TDLogEvent(e.eventName);
      else SydaTec.NAZARASDK.Analytics.TDLogEvent(e.eventName, p);
    }

    /// <summary>
    /// Follows the same rule as logTDEvent: nothing is sent off Android, and an empty parameter map
    /// uses the overload that takes only the name.
    /// </summary>
    private void logFlurryEvent(IFlurryEvent e) {
      if (Application.platform != RuntimePlatform.Android) return;
      var flurryParams = e.flurryParams();
      if (flurryParams.isEmpty()) SydaTec.NAZARASDK.Analytics.FlurryLogEvent(e.eventName);
      else SydaTec.NAZARASDK.Analytics.FlurryLogEvent(e.eventName, flurryParams);
    }
  }
}
