/*
 * Builds the analytics clients once, from a per-player id kept in synced player prefs. Static
 * field initializers run in textual order before the static constructor, so clientId already
 * exists when the constructor reads it and passes the same id to the Google Analytics and Firebase
 * factories. Each factory falls back to a no-op client when its settings or id are missing, and
 * the Flurry agent is the no-op instance.
 */
using System;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.GoogleAnalytics.Implementations;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.com.google.android.gms.ads.identifier;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia {
  [PublicAPI]
  public static class ObroViaAnalytics {
    // We would like to track each user separately, so we randomize client id and
    // segment IDs.
    public static readonly PrefVal<string> clientId = PrefVal.player.str(
      "google-analytics-client-id",
      Application.platform == RuntimePlatform.Android 
      ? AdvertisingIdClient.getAdvertisingIdInfo(AndroidActivity.current).value.fold(
        () => GAClient.randomClientId,
        i => i.id
      )
      : GAClient.randomClientId,
      sync: true
    );
    
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the default segment lies between 0
    /// and int.MaxValue - 1.
    /// </summary>
    public static readonly PrefVal<int> segment = PrefVal.player.integer(
      "obrovia-segment", UnityEngine.Random.Range(0, int.MaxValue), sync: true
    );
    
    public static readonly IGAClient googleAnalytics;
    public static readonly IFirebaseAnalytics firebaseAnalytics;
    public static readonly IFlurryAgent flurryAnalytics = NoOpFlurryAgent.instance;

    static ObroViaAnalytics() {
      var idString = clientId.value;
      
      googleAnalytics = createGoogleAnalytics(idString);
      firebaseAnalytics = createFirebase(idString);
    }

    private static IGAClient createGoogleAnalytics(string analyticsUserId) =>
      LORVARELSettings.analytics.fold<IGAClient>(
        // If we don't want to reinitialize unless we have right settings, disable GA
        // alltogether
        () => GAClientNoOpImpl.instance,
        ad => new GAClientImpl(
          ad.trackingIds, analyticsUserId, ad.applicationName, 
          ad.applicationVersion, 
          "https://www.google-analytics.com/collect"
        )
      );

    private static IFirebaseAnalytics createFirebase(string analyticsUserId) {
      var firebaseUserId = FirebaseUserId.create(analyticsUserId);
      // An invalid id is turned into a message, which the fold logs before returning a no-op; a
      // valid id is set on the real or no-op instance, picked by Parts.firebase, along with a five
      // minute session timeout.
      return firebaseUserId.map(
        err => $"Can't create firebase user id from '{analyticsUserId}': {err}",
        userId => {
          var instance = Parts.firebase 
            ? FirebaseAnalytics.instance 
            : (IFirebaseAnalytics) new FirebaseAnalyticsNoOp();
          instance.setUserId(userId);
          instance.setSessionTimeoutDuration(5.minutes());
          return instance;
        }
      ).fold(
        err => {
          if (Log.isWarn) Log.warn(err);
          return new FirebaseAnalyticsNoOp();
        },
        a => a
      );
    }
  }
}
