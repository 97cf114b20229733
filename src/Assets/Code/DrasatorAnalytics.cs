/*
 * Provides the analytics user id and an app-abandoned signal. The static constructor registers
 * androidID in the debug console and wires up pause and resume. Each pause starts a background
 * thread that waits 30 seconds and then fires, unless a resume has cleared that pause's flag in
 * the meantime. onAppAbandoned merges that signal with the app-quit stream.
 */
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Logger;
using System;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.java.lang;
using com.beltelor.TLPLib.Android.Bindings.android.provider;
using Settings = com.beltelor.TLPLib.Android.Bindings.android.provider.Settings;
using com.beltelor.TLPLib.Reactive;
using AndroidLog = com.beltelor.TLPLib.Android.Bindings.android.util.Log;

namespace Assets.Code {
  public static class DrasatorAnalytics {
    private static readonly Subject<Unit> _onAppAbandonedViaPause = new Subject<Unit>();
    public static readonly com.beltelor.TLPLib.Reactive.IObservable<Unit> onAppAbandoned;

    static DrasatorAnalytics() {
      DConsole.instance.onShow += dc => {
        var reg = dc.registrarFor(nameof(DrasatorAnalytics));
        reg.register(nameof(androidID), () => androidID);
      };
      // Holds the flag of the most recent pause; a resume clears only this one.
      var lastFlag = F.none<Ref<bool>>();
      var timeout = 30.seconds();
      if (Log.isInfo) Log.info($"Creating {nameof(onAppAbandoned)} with {timeout}.");
      ASync.onAppPause.subscribe(paused => {
        if (paused) {
          // A new Ref for each pause means each sleeping thread checks its own flag, not one set
          // by a later pause.
          var flag = Ref.a(true);
          lastFlag = flag.some();
          AndroidLog.i("DrasatorAnalytics", $"App paused, going to register abandon in {timeout}.");
          // The wait runs on a separate thread, so the pause callback returns at once, and the
          // push happens on that thread after the sleep. If the app resumes 10 s after pausing,
          // the flag is false at wake-up and nothing is pushed. If there is no resume within 30 s,
          // the event is pushed.
          new JThread(() => {
            AndroidLog.i("DrasatorAnalytics", $"App paused from {nameof(JThread)}.");
            JThread.sleep(timeout);
            AndroidLog.i("DrasatorAnalytics", $"App paused wakeup after {timeout}, was not resumed = {flag.value}.");
            if (flag.value) _onAppAbandonedViaPause.push(F.unit);
          }).start();
        }
        else foreach (var flag in lastFlag) {
          AndroidLog.i("DrasatorAnalytics", $"App resumed, clearing last flag.");
          // The sleeping thread reads this false value when it wakes. Clearing lastFlag makes any
          // later resume that follows no pause do nothing.
          flag.value = false;
          lastFlag = F.none<Ref<bool>>();
        }
      });
      // Fires either for an abandonment after a pause or for an app quit.
      onAppAbandoned =
        _onAppAbandonedViaPause.join(ASync.onAppQuit);
      if (Log.isInfo) Log.info($"{nameof(onAppAbandoned)} with {timeout} created.");
    }

    // https://developer.android.com/reference/android/provider/Settings.Secure.html#ANDROID_ID
    // Returns the Android ID as an unquoted String, 64 characters
    // ReSharper disable once InconsistentNaming
    private static string _androidID;
    /// <summary>
    /// Cached on first access. Because the check uses ??, a null result from getAndroidID is
    /// computed again on the next read.
    /// </summary>
    public static string androidID => _androidID ?? (_androidID = getAndroidID());

    private static string getAndroidID() {
      // This value is kept on other platforms and when the Android lookup throws.
      var id = ObroViaAnalytics.clientId.value;
      // This code has' been taken from AdmobInitializer.
      if (Application.platform == RuntimePlatform.Android) {
        try {
          id = Settings.Secure.getAndroidId(null);
        }
        catch (Exception ex) {
          Log.error(ex);
        }
      }
      if(Log.isDebug) Log.rdebug($"ANDROID_ID [{id}]");
      return id;
    }
  }
}
