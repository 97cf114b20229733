// Stand-in for the NAZARA ads SDK (SydaTec.NAZARASDK, a Java library behind Android proxies). It
// answers as the SDK would with no ad to give, calling the game's proxies back on the engine's next
// frame the way Java calls them (by method name): permission asks answer refused; apiInit answers
// initialised; no video or interstitial is ever ready, and a request to show one ends closed, with
// no reward. Analytics events are accepted and dropped.
using System.Collections.Generic;
using com.beltelor.TLPLib.Android;
using UnityEngine;

namespace SydaTec {
  public static class NAZARASDK {
    static void callBack(AndroidJavaProxy proxy, string method, params object[] args) {
      if (proxy != null) Frames.onMainThread(() => proxy.Invoke(method, args));
    }

    public static class Api {
      public static void apiInit(AndroidJavaProxy initApiObserver) =>
        callBack(initApiObserver, "onApiInit", true, "initialised");
    }

    public static class Util {
      public static void askPermission(Activity activity, AndroidJavaProxy askPermissionObserver) =>
        callBack(askPermissionObserver, "onAskPermission", false);
    }

    public static class Mediation {
      static AndroidJavaProxy videoCallback, interstitialCallback;

      public static void init(Activity activity, AndroidJavaProxy videoCallback, AndroidJavaProxy interstitialCallback) {
        Mediation.videoCallback = videoCallback;
        Mediation.interstitialCallback = interstitialCallback;
      }

      public static bool isVideoAvailable() => false;
      public static bool isAdReady() => false;

      static AndroidJavaObject noAdMap => new AndroidJavaObject("java.util.HashMap");

      public static void showVideo() => callBack(videoCallback, "onClosed", noAdMap);
      public static void showAd() => callBack(interstitialCallback, "onClosed", noAdMap);
    }

    public static class Analytics {
      public static void TDLogEvent(string eventName) {}
      public static void TDLogEvent(string eventName, IDictionary<string, string> parameters) {}
      public static void FlurryLogEvent(string eventName) {}
      public static void FlurryLogEvent(string eventName, IDictionary<string, string> parameters) {}
    }
  }
}
