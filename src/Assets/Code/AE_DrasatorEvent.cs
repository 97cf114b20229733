/*
 * Builds the string parameter dictionaries that go with analytics events. AE_DrasatorEvent is the
 * base for named events. Each dictionary starts from createFlurryParams, which holds the user id,
 * and createParams adds the session id and app version on top. The extension class chains more
 * entries onto a dictionary through addAnd: a date and time shifted by a fixed +5:30 offset,
 * lifetime counters from DrasatorPrefs, the race count, and the highest unlocked world and level.
 * Subclasses override eventName and, when they need more than the user id, flurryParams.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.ObroVia.Analytics;
using System.Collections.Immutable;
using com.beltelor.ObroVia;
using Assets.Code.Models;
using UnityEngine;
using System.Collections;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code {
  public abstract class AE_DrasatorEvent : IFlurryEvent {

    /// <summary>
    /// Built once during static initialisation, so androidID is read at that moment. Every launch
    /// event that passes this field along shares this one dictionary instance.
    /// </summary>
    public static readonly IDictionary<string, string> minimalFlurryParams_doNotMutate = createFlurryParams();

    public abstract string eventName { get; }

    public static IDictionary<string, string> createFlurryParams() {
      var d = new Dictionary<string, string>();
      d.Add("user_id", DrasatorAnalytics.androidID);
      return d;
    }

    /// <summary>
    /// Each call makes a new dictionary, so entries chained onto the result do not reach any other
    /// event.
    /// </summary>
    public static IDictionary<string, string> createParams() =>
      createFlurryParams()
      .addAnd("session_id", DrasatorPrefs.instance.sessionID)
      .addAnd("app_version", GeneratedBuildInfo.bundleVersion);

    /// <summary>
    /// Subclasses that don't override this send only the user id.
    /// </summary>
    public virtual IDictionary<string, string> flurryParams() =>
      createFlurryParams();
  }

  public static class AE_DrasatorEventExts {

    /// <summary>
    /// Added to the UTC value before formatting, so the output does not depend on the device's own
    /// time zone.
    /// </summary>
    private static readonly TimeSpan indiaTimeZone = new TimeSpan(5, 30, 0);

    public static IDictionary<string, string> addDate(
      this IDictionary<string, string> d, DateTime dt
    ) =>
      d.addAnd("Date", dt.beltarixDateS());

    public static IDictionary<string, string> addDateTime(
      this IDictionary<string, string> d, DateTime dt
    ) =>
      d.addDate(dt).addAnd("Time", dt.beltarixTimeS());

    public static IDictionary<string, string> addCurrentDate(this IDictionary<string, string> d) =>
      d.addDate(DateTime.UtcNow);

    public static IDictionary<string, string> addCurrentDateTime(this IDictionary<string, string> d) =>
      d.addDateTime(DateTime.UtcNow);

    public static IDictionary<string, string> addLifeTimeData(
      this IDictionary<string, string> d
    ) {
      var prefs = DrasatorPrefs.instance;
      return
        d
        .addAnd("Lifetime_Session_Number", prefs.sessionNumber.ToString())
        .addAnd("Lifetime_Day", prefs.daySinceInstallation.ToString());
    }

    public static IDictionary<string, string> add(
      this IDictionary<string, string> d
    ) =>
      d.addDateTime(DateTime.UtcNow);

    public static IDictionary<string, string> addRaceDaySessionParams(
      this IDictionary<string, string> dict
    ) =>
      dict
      .addAnd("Races_Since_Installation", DrasatorPrefs.instance.racesSinceInstallation.ToString())
      .addLifeTimeData();

    /// <summary>
    /// The level is reported one-based: a level value of 0 is sent as "1".
    /// </summary>
    public static IDictionary<string, string> addHighestWorldLevelUnlocked(
      this IDictionary<string, string> dict, HighestWorldLevelUnlocked highestUnlocked
    ) =>
      dict
      .addAnd("Current_World", highestUnlocked.world.name)
      .addAnd("Current_Level", (highestUnlocked.level.value + 1).ToString());

    /// <summary>
    /// Converts to UTC first and then adds 5:30. For example, 20:00 UTC becomes 01:30, so Date also
    /// moves to the next day. The fields are separated by colons, not slashes.
    /// </summary>
    public static string beltarixDateS(this DateTime dt) => (dt.ToUniversalTime() + indiaTimeZone).ToString("dd:MM:yyyy");
    /// <summary>
    /// "HH" is a 24-hour clock, so 13:05 and 01:05 stay apart.
    /// </summary>
    public static string beltarixTimeS(this DateTime dt) => (dt.ToUniversalTime() + indiaTimeZone).ToString("HH:mm:ss");

    /// <summary>
    /// Only NotReachable counts as offline; both carrier data and a local network give "Online".
    /// </summary>
    public static string asUserType(this NetworkReachability network) =>
      network == NetworkReachability.NotReachable ? "Offline" : "Online";
  }
}
