/*
 * Sends hits to Google Analytics as Measurement Protocol form posts. Each public method of
 * GAClientImpl adds its hit's own fields, then hands them to post, which adds the fields every hit
 * shares and posts one form for each tracking id. The client id, app name, app version and collect
 * URL are fixed at construction. GAClient gives a fresh client id, and GoogleAnalyticsInitData
 * carries the tracking ids and app details.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using UnityEngine;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>
  /// Each read of randomClientId makes a new GUID, so reading it twice gives two different ids.
  /// </summary>
  public static class GAClient {
    /// <summary>A new anonymous client id, one per install once stored.</summary>
    public static string randomClientId => Guid.NewGuid().ToString();
  }

  /// <summary>
  /// The tracking ids and the app's name and version that hits carry.
  /// </summary>
  public struct GoogleAnalyticsInitData {
    public readonly ImmutableArray<string> trackingIds;
    public readonly string applicationName, applicationVersion;

    public GoogleAnalyticsInitData(ImmutableArray<string> trackingIds, string applicationName, string applicationVersion) {
      this.trackingIds = trackingIds;
      this.applicationName = applicationName;
      this.applicationVersion = applicationVersion;
    }
  }

  /// <summary>
  /// Posts each hit, once for every tracking id, to the collect URL as a Measurement Protocol form.
  /// A hit that fails is dropped.
  /// </summary>
  public class GAClientImpl : IGAClient {
    /// <summary>
    /// With an empty trackingIds array, post loops zero times and no hit is sent.
    /// </summary>
    readonly ImmutableArray<string> trackingIds;
    readonly string clientId, appName, appVersion, url;

    public GAClientImpl(
      ImmutableArray<string> trackingIds, string clientId, string appName, string appVersion, string url
    ) {
      this.trackingIds = trackingIds;
      this.clientId = clientId;
      this.appName = appName;
      this.appVersion = appVersion;
      this.url = url;
    }

    /// <summary>
    /// ec, ea and el are the Measurement Protocol's event category, action and label fields.
    /// </summary>
    public void Event(GAEvent data) => post("event", form => {
      form.add("ec", data.category, 150);
      form.add("ea", data.action, 500);
      form.add("el", data.label, 500);
    });

    public void AppView(GAAppView data) => post("screenview", form => form.add("cd", data.screenName, 2048));

    public void Item(GAItem data) => post("item", form => {
      form.add("in", data.name, 500);
      form.add("ic", data.code, 500);
      form.add("iv", data.category, 500);
      form.add("cu", data.currencyCode, 10);
      // The invariant culture keeps a decimal point on the wire whatever the device's locale, so
      // 1.99 goes out as "1.99" and not "1,99".
      form.add("ip", data.price.ToString(CultureInfo.InvariantCulture));
      form.add("iq", data.quantity.ToString(CultureInfo.InvariantCulture));
    });

    public void Timing(GATiming data) => post("timing", form => {
      form.add("utc", data.category, 150);
      form.add("utv", data.name, 500);
      // utt carries the timing in whole milliseconds.
      form.add("utt", data.timeMs.ToString(CultureInfo.InvariantCulture));
      form.add("utl", data.label, 500);
    });

    /// <summary>
    /// A new dictionary is built for each tracking id because tid differs between them. The common
    /// fields go in before addHitFields adds the hit's own fields, and then every pair is copied
    /// into a WWWForm. Creating the WWW starts the POST, and nothing here waits for it or reads its
    /// response.
    /// </summary>
    void post(string hitType, Action<IDictionary<string, string>> addHitFields) {
      foreach (var trackingId in trackingIds) {
        var form = new Dictionary<string, string>();
        form.add("v", "1");
        form.add("tid", trackingId);
        form.add("cid", clientId);
        form.add("t", hitType);
        form.add("an", appName, 100);
        form.add("av", appVersion, 100);
        addHitFields(form);
        var wwwForm = new WWWForm();
        foreach (var kv in form) wwwForm.AddField(kv.Key, kv.Value);
        new WWW(url, wwwForm);
      }
    }
  }
}
