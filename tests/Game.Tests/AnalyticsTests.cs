/*
 * Tests that a reported game event reaches Google Analytics as a form-encoded hit and Firebase as
 * a named event with parameters. Each test builds a fresh LORVARELAnalyticsReal whose GA client
 * sends to a LocalHttpServer and whose Firebase side is a recorder. The hit goes out over HTTP and
 * lands on another thread, so tests step engine frames with runUntil until the server has the
 * body. The whitelists in LORVARELAnalyticsSettings.instance decide what is sent, unless report is
 * told to skip them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using Assets.Code;
using com.beltelor.GoogleAnalytics;
using com.beltelor.GoogleAnalytics.Implementations;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  public class AnalyticsTests : EngineTest {
    /// <summary>
    /// Keeps every Firebase event in order so a test can read its name and parameters; the user id
    /// and session timeout calls are ignored.
    /// </summary>
    class RecordingFirebase : IFirebaseAnalytics {
      public readonly List<FirebaseEvent> events = new List<FirebaseEvent>();
      public void logEvent(FirebaseEvent evt) => events.Add(evt);
      public void setUserId(FirebaseUserId id) {}
      public void setSessionTimeoutDuration(Duration duration) {}
    }

    readonly RecordingFirebase firebase = new RecordingFirebase();
    /// <summary>
    /// Answers every hit with status 200 and an empty body; its requestBodies queue holds what the
    /// GA client sent.
    /// </summary>
    readonly LocalHttpServer gaServer = new LocalHttpServer(200, "");

    /// <summary>Analytics that send nowhere, for tests of the parts that report.</summary>
    internal static LORVARELAnalytics noOpAnalytics() => new LORVARELAnalyticsReal(
      GAClientNoOpImpl.instance, new FirebaseAnalyticsNoOp(), NoOpFlurryAgent.instance, LORVARELAnalyticsSettings.instance
    );

    /// <summary>
    /// A new instance on each call, with one tracking id and one client id, so a hit's tid and cid
    /// are known in advance; only the GA server and the Firebase recorder keep anything.
    /// </summary>
    LORVARELAnalytics analytics() => new LORVARELAnalyticsReal(
      new GAClientImpl(ImmutableArray.Create("UA-1-1"), "client-1", "game", "1.0", gaServer.url),
      firebase, NoOpFlurryAgent.instance, LORVARELAnalyticsSettings.instance
    );

    [Fact]
    public void anEventBecomesTheGAHitAndFirebaseParametersOfItsConverters() {
      analytics().report(new AE_TLPIAB_QuerySKUsError("no inventory"), skipWhitelist: true);
      // Frames run until exactly one body has reached the server; after 600 frames without it the
      // test fails.
      runUntil(() => gaServer.requestBodies.Count == 1);

      // The body is form-encoded: splitting on '&' and then '=' gives key and value pairs, and
      // URL-decoding turns an encoded space back into a space, so the label reads 'no inventory'.
      var hit = gaServer.requestBodies.Single().Split('&')
        .Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => WebUtility.UrlDecode(kv[1]));
      Assert.Equal("event", hit["t"]);
      Assert.Equal("UA-1-1", hit["tid"]);
      Assert.Equal("client-1", hit["cid"]);
      // ec and el hold the event category and label: the same snake_case name the Firebase event
      // gets, and the error message.
      Assert.Equal("tlpiab_query_skus_error", hit["ec"]);
      Assert.Equal("no inventory", hit["el"]);
      var evt = Assert.Single(firebase.events);
      Assert.Equal("tlpiab_query_skus_error", evt.name);
      Assert.Equal(FirebaseEvent.param("no inventory"), evt.parameters["error_msg"]);
      gaServer.Dispose();
    }

    [Fact]
    public void anEventMissingFromTheWhitelistsIsNotSent() {
      // With both whitelists empty and report called without skipWhitelist, no event is allowed to
      // either service.
      LORVARELAnalyticsSettings.instance.gaWhitelist.value = ImmutableHashSet<string>.Empty;
      LORVARELAnalyticsSettings.instance.firebaseWhitelist.value = ImmutableHashSet<string>.Empty;

      analytics().report(new AE_TLPIAB_QuerySKUsError("no inventory"));
      // With nothing sent there is no state to wait for, so a fixed 30 frames give a request time
      // to arrive before the queue is checked as empty.
      UnityEngine.Frames.run(30);

      Assert.Empty(gaServer.requestBodies);
      Assert.Empty(firebase.events);
      gaServer.Dispose();
    }

    [Fact]
    public void aFailedGeocodingInTheBackgroundIsReportedAsAFailure() {
      // F.none means the geocoding gave no data; the hit's event action then reads 'failure'.
      analytics().report(new AE_Loader_GeocodingInBackground(F.none<AE_Loader_GeocodingInBackground.Data>()), skipWhitelist: true);
      runUntil(() => gaServer.requestBodies.Count == 1);

      Assert.Contains("ea=failure", gaServer.requestBodies.Single().Split('&'));
      gaServer.Dispose();
    }

    [Fact]
    public void anEventsTimeIsOnA24HourClock() {
      // The expected hour, 19, is above twelve, which only a 24-hour format can write.
      var evening = new Dictionary<string, string>().addDateTime(new DateTime(2017, 3, 1, 14, 0, 0, DateTimeKind.Utc));
      Assert.Equal("19:30:00", evening["Time"]);
    }
  }
}
