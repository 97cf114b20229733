/*
 * Routes each analytics event to Google Analytics, Firebase and Flurry. LORVARELAnalyticsReal
 * checks the event's name against the GA and Firebase whitelists held in
 * LORVARELAnalyticsSettings, calls the send method for each service and reports which services
 * were handed the event. LORVARELAnalyticsKeepAliveWrapper sits on top of such an implementation:
 * it forwards every report and restarts a repeating GA keep-alive timer whenever the report shows
 * that GA received the event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;

namespace com.beltelor.ObroVia.Analytics {
  public abstract class LORVARELAnalyticsImpl : LORVARELAnalytics {
    /// <summary>
    /// The report is thrown away here; the wrapper calls reportInternal directly so that it can
    /// read the report.
    /// </summary>
    public void report(IBaseAnalyticsEvent data, bool skipWhitelist) =>
      reportInternal(data, skipWhitelist);

    /// <summary>
    /// Returns one flag per service that says whether the event was passed to that service.
    /// </summary>
    public abstract LORVARELAnalyticsReport reportInternal(
      IBaseAnalyticsEvent data, bool skipWhitelist
    );

    public abstract void gaEvent(IConvertableToGA data);
    public abstract void firebaseEvent(IFirebaseEvent data);
    public abstract void flurryEvent(IFlurryEvent data);
  }

  /// <summary>
  /// In LORVARELAnalyticsReal, gaSubmitted and firebaseSubmitted are true only when the event has
  /// that service's type and passes its whitelist or skips the check; flurrySubmitted is set to
  /// true in every case.
  /// </summary>
  public struct LORVARELAnalyticsReport {
    public readonly bool gaSubmitted;
    public readonly bool firebaseSubmitted;
    public readonly bool flurrySubmitted;

    public LORVARELAnalyticsReport(bool gaSubmitted, bool firebaseSubmitted, bool flurrySubmitted) {
      this.gaSubmitted = gaSubmitted;
      this.firebaseSubmitted = firebaseSubmitted;
      this.flurrySubmitted = flurrySubmitted;
    }
  }

  public class LORVARELAnalyticsKeepAliveWrapper : LORVARELAnalytics {
    private readonly LORVARELAnalyticsImpl backing;
    public readonly Duration keepAlivePeriod;

    enum KeepAlive : byte {
      GA
    }

    /// <summary>
    /// Holds at most one running coroutine per keep-alive kind; the stored coroutine is stopped
    /// before its replacement is stored.
    /// </summary>
    readonly Dictionary<KeepAlive, Coroutine> keepAliveCoroutines =
      new Dictionary<KeepAlive, Coroutine>();

    /// <summary>
    /// The same instance is sent again on every keep-alive tick.
    /// </summary>
    static readonly AE_SessionKeepAlive keepAlive = new AE_SessionKeepAlive();

    public LORVARELAnalyticsKeepAliveWrapper(
      LORVARELAnalyticsImpl backing, Duration keepAlivePeriod
    ) {
      this.backing = backing;
      this.keepAlivePeriod = keepAlivePeriod;
      // Starts a timer for every KeepAlive kind at construction, so keep-alives run even before
      // any event is reported.
      foreach (var keepAliveType in EnumUtils.GetValues<KeepAlive>()) 
        updateKeepAlive(keepAliveType);
    }

    public void report(IBaseAnalyticsEvent data, bool skipWhitelist) {
      // Only a GA submission restarts the GA timer; an event that reaches only Firebase or Flurry
      // leaves the timer running as it was.
      if (backing.reportInternal(data, skipWhitelist).gaSubmitted)
        updateKeepAlive(KeepAlive.GA);
    }

    private void updateKeepAlive(KeepAlive kind) {
      // get returns an Option, so this loop body runs only when a coroutine is already stored for
      // the kind.
      foreach (var coroutine in keepAliveCoroutines.get(kind)) coroutine.stop();
      keepAliveCoroutines[kind] = ASync.EveryXSeconds(
        keepAlivePeriod.seconds,
        () => {
          if (Log.isVerbose) 
            Log.verbose($"Dispatching analytics keep alive to {kind}");

          switch (kind) {
            case KeepAlive.GA: backing.gaEvent(keepAlive); break;
          }

          return true;
        }
      );
    }
  }

  // This class was designed to not send data when a given event is missing on whitelist.
  public class LORVARELAnalyticsReal : LORVARELAnalyticsImpl {
    private readonly IGAClient gaClient;
    private readonly IFirebaseAnalytics firebaseClient;
    private readonly LORVARELAnalyticsSettings settings;
    private readonly IFlurryAgent flurryClient;

    public LORVARELAnalyticsReal(
      IGAClient gaClient, 
      IFirebaseAnalytics firebaseClient,
      IFlurryAgent flurryClient,
      LORVARELAnalyticsSettings settings
    ) {
      this.gaClient = gaClient;
      this.settings = settings;
      this.flurryClient = flurryClient;
      this.firebaseClient = firebaseClient;
    }

    private static void report<A>(
      IBaseAnalyticsEvent data, bool skipWhitelist, string name, 
      ICollection<string> whitelist, ref bool reported,
      Act<A> act
    ) where A : class, IAnalyticsEvent {
      // An event that doesn't implement A is skipped and leaves reported unchanged.
      foreach (var a in F.opt(data as A)) {
        // reported becomes true only when the event is of type A and either skipWhitelist is set
        // or the name is on the whitelist.
        if (skipWhitelist || isWhitelisted(name, whitelist, a.eventName)) {
          reported = true;
          act(a);
        }
      }
    }

    public override LORVARELAnalyticsReport reportInternal(
      IBaseAnalyticsEvent data, bool skipWhitelist
    ) {
      var gaReported = false;
      report<IConvertableToGA>(
        data, skipWhitelist, "ga", settings.gaWhitelist.value, ref gaReported, gaEvent
      );
      var firebaseReported = false;
      report<IFirebaseEvent>(
        data, skipWhitelist, "firebase", settings.firebaseWhitelist.value,
        ref firebaseReported,
        firebaseEvent
      );
      // Flurry has no whitelist and ignores skipWhitelist. A container sends each Flurry event it
      // holds, and an event that is itself an IFlurryEvent is sent as well.
      foreach (var flurryEvents in F.opt(data as IFlurryEvents)) 
        foreach (var flurryEvent in flurryEvents.flurryEvents)
          this.flurryEvent(flurryEvent);
      foreach (var flurryEvent in F.opt(data as IFlurryEvent))
        this.flurryEvent(flurryEvent);

      return new LORVARELAnalyticsReport(gaReported, firebaseReported, true);
    }

    private static bool isWhitelisted(string type, ICollection<string> whitelist, string eventName) {
      // The event name must match a whitelist entry exactly, so an empty whitelist rejects every
      // event unless skipWhitelist is set.
      if (whitelist.Contains(eventName)) return true;
      else {
        if (Log.isVerbose)
          Log.verbose(
            $"Ignoring analytics event '{eventName}' because it is not " +
            $"{type} whitelisted."
          );
        return false;
      }
    }

    public override void gaEvent(IConvertableToGA data) => data.submit(gaClient);

    public override void firebaseEvent(IFirebaseEvent data) {
      var firebaseEvt = data.toFirebase();
      if (Log.isDebug) Log.rdebug($"Firebase event: {firebaseEvt}");
      // rightValue is an Option. On success the event is logged and the method returns, so the
      // warning below is only reached for a Left that holds error messages.
      foreach (var evt in firebaseEvt.rightValue) {
        firebaseClient.logEvent(evt);
        return;
      }
      var error = firebaseEvt.leftOrThrow.mkString("\n");
      if (Log.isWarn) Log.warn($"LORVARELAnalytics firebase:\n{error}");
    }

    public override void flurryEvent(IFlurryEvent data) {
      var eventName = data.eventName;
      var paramsDict = data.flurryParams();
      // An empty parameter map is sent through the overload that takes only the name.
      if (paramsDict.isEmpty()) flurryClient.logEvent(eventName);
      else flurryClient.logEvent(eventName, paramsDict);
    }
  }
}
