/*
 * Checks the app's license with the Google Play licensing service through Android interop. The
 * static constructor binds to the service once, and ServiceConnection publishes the bound
 * interface as a reactive value, which is set on the main thread. check calls the service at once;
 * if the service isn't bound yet, it first waits for it within the same timeout. Each call sends a
 * fresh random nonce along with a ResultListener. The listener's future completes when the service
 * calls verifyLicense or the timeout passes, and the outcome becomes a Try in which a timeout is a
 * TimeoutException.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.android.content;
using com.beltelor.TLPLib.Android.Bindings.android.os;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Threads;
using JetBrains.Annotations;
using UnityEngine;
using TimeoutException = com.beltelor.TLPLib.Data.TimeoutException;

namespace com.beltelor.ObroVia.Android {
  public static class LVLService {
    private static readonly int BIND_AUTO_CREATE;
    /// <summary>
    /// Holds the service's callback arguments together with the nonce, package name and version
    /// code known on this side.
    /// </summary>
    public struct Response {
      public readonly int responseCode;
      public readonly long nonce;
      public readonly string packageName;
      public readonly string versionCode;
      public readonly string signedData;
      public readonly string signature;

      public Response(
        int responseCode, long nonce, string packageName, string versionCode,
        string signedData, string signature
      ) {
        this.responseCode = responseCode;
        this.nonce = nonce;
        this.packageName = packageName;
        this.versionCode = versionCode;
        this.signedData = signedData;
        this.signature = signature;
      }

      public override string ToString() {
        return
          $"responseCode: {responseCode}, nonce: {nonce}" +
          $", packageName: {packageName}, " +
          $"versionCode: {versionCode}, signedData: {signedData}" +
          $", signature: {signature}"
        ;
      }
    }

    public class ServiceConnection : JavaProxy {
      readonly IRxRef<Option<AndroidJavaObject>> _service = RxRef.a(F.none<AndroidJavaObject>());
      public IRxVal<Option<AndroidJavaObject>> service { get { return _service; } }

      public ServiceConnection() : base("android.content.ServiceConnection") { }

      public void onServiceConnected(
        AndroidJavaObject name, AndroidJavaObject service
      ) {
        // The lock keeps the binder callbacks from overlapping; the value itself is written on the
        // main thread, so subscribers run there.
        lock (_service) {
          if (Log.isDebug) Log.rdebug($"ServiceConnection connected: {name}");
          // asInterface turns the raw binder into a proxy whose licensing methods can be called.
          var asInterface = 
            Droid
              .javaClass("com.google.android.vending.licensing.ILicensingService$Stub")
              .csjo("asInterface", service);
          OnMainThread.run(() => _service.value = asInterface.some(), blockJava: true);
        }
      }

      public void onServiceDisconnected(AndroidJavaObject name) {
        lock (_service) {
          if (Log.isDebug) Log.rdebug($"ServiceConnection disconnected: {name}");
          OnMainThread.run(() => _service.value = F.none<AndroidJavaObject>(), blockJava: true);
        }
      }

      /// <summary>
      /// Lets Java callers of hashCode receive the C# hash code.
      /// </summary>
      public new int hashCode() { return GetHashCode(); }
    }

    public class ResultListener : JavaProxy {
      private readonly Promise<Response> responsePromise;
      private readonly long nonce;

      public ResultListener(long nonce, Duration timeout) 
      : base("com.google.android.vending.licensing.ILicenseResultListener") {
        this.nonce = nonce;
        // With the timeout the result is an Either: Left holds the duration if verifyLicense isn't
        // called in time, and Right holds the response otherwise.
        response = Future<Response>.async(out responsePromise).timeout(timeout);
      }

      // java api called from java
      [UsedImplicitly]
      public void verifyLicense(int responseCode, string signedData, string signature) {
        // tryComplete is used, so a second callback doesn't throw.
        OnMainThread.run(
          () => responsePromise.tryComplete(
            new Response(
              responseCode, nonce, packageName, versionCode, signedData, signature
            )
          ),
          blockJava: true
        );
      }

      public Future<Either<Duration, Response>> response { get; }
    }

    private static readonly IRxVal<Option<AndroidJavaObject>> lvlService;

    private static readonly string packageName;
    private static readonly string versionCode;

    static LVLService() {
      BIND_AUTO_CREATE = Droid.javaClass("android.content.Context").GetStatic<int>("BIND_AUTO_CREATE");
      // A failure here is only logged. packageName and versionCode are read before the binding
      // starts.
      try {
        var activity = AndroidActivity.activity;
        packageName = AndroidActivity.packageName;
        versionCode = AndroidActivity.versionCode.ToString();

        Log.rdebug("Binding to LVL service.");
        // android.app.Activity.bindService()
        var connection = new ServiceConnection();
        var intent =
          Droid.intent("com.android.vending.licensing.ILicensingService");
        activity.java.c<bool>(
          "bindService", intent, connection,
          BIND_AUTO_CREATE
        );
        // This is the connection's reactive value, which becomes Some once onServiceConnected
        // runs.
        lvlService = connection.service;
      }
      catch (Exception e) {
        Log.error($"Error while initializing LVL: {e}");
      }
    }

    public static Future<Try<Response>> check(Duration timeout) {
      OnMainThread.init();
      // None means the binding hasn't completed yet, so the call waits for it; Some calls the
      // service at once.
      return lvlService.value.fold(
        () => noServiceYet(timeout),
        (s) => check(s, timeout)
      );
    }

    private static Future<Try<Response>> check(
      AndroidJavaObject service, Duration timeout
    ) {
      Log.rdebug("Checking with LVL service");
      // The same nonce goes to the service and into the Response that the listener builds.
      long nonce = generateNonce();
      var listener = new ResultListener(nonce, timeout);
      // Wraps the C# listener in a Java ResultListener object that the service can call.
      var androidListener = Droid.javaObject("com.google.android.vending.licensing.ResultListener", listener);
      
      // A Left, which means the timeout passed, becomes a failed Try that holds a
      // TimeoutException.
      return Future<Try<Response>>.async(p => {
        // Responses should get back on the main thread, so we
        // don't have to worry about threading here.
        listener.response.onComplete(
          e => p.complete(e.toTry(t => new TimeoutException(t, "Timed out")))
        );
        // An exception from checkLicense fails the future at once instead of waiting for the
        // timeout.
        try { service.Call("checkLicense", nonce, packageName, androidListener); }
        catch (Exception e) { p.completeError(e); }
      });
    }

    private static long generateNonce() {
      var bytes = new byte[sizeof(long)];
      using (var rng = RandomNumberGenerator.Create()) {
        rng.GetBytes(bytes);
      }
      // Eight cryptographically random bytes become a signed long, so the nonce may be negative.
      return BitConverter.ToInt64(bytes, 0);
    }

    private static Future<Try<Response>> noServiceYet(Duration timeout) {
      if (Log.isDebug)
        Log.rdebug($"Waiting for LVL service for {timeout}");
      // The start time lets the later check use only what is left of the timeout. For example,
      // with 10 s in total and the service appearing after 3 s, check gets 7 s.
      var startTime = DateTime.Now;
      return Future<Try<Response>>.async(p => {
        // The variable is declared before it is assigned so that the callbacks below can
        // unsubscribe it.
        ISubscription subscription = null;
        subscription = lvlService.subscribe(opt => {
          foreach (var service in opt) {
            if (Log.isDebug)
              Log.rdebug($"LVL service appeared @ {DateTime.Now}");
            // time spent already waiting
            var alreadyWaited = (DateTime.Now - startTime).toDuration();
            var future = check(service, timeout - alreadyWaited);
            future.onComplete(t => {
              subscription.unsubscribe();
              p.tryComplete(t);
            });
          }
        });
        // This is the overall deadline: it always unsubscribes, and it fails the promise with
        // TimeoutException only if no result has arrived yet.
        ASync.WithDelay(
          timeout.seconds,
          () => {
            subscription.unsubscribe();
            p.tryCompleteError(
              new TimeoutException(timeout, "Couldn't get a hold of LVL service")
            );
          }
        );
      });
    }
  }
}
