/*
 * Holds per-install and per-session counters backed by player prefs, created once as the static
 * instance. The constructor runs on first access. It bumps the stored session count, derives whole
 * days since the first launch, and resets the per-day session count when that day number has
 * advanced. The remaining members read or set persisted flags and the race counter.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code {
  public class DrasatorPrefs {
    public static readonly DrasatorPrefs instance = new DrasatorPrefs();

    public readonly string sessionID = Guid.NewGuid().ToString();
    public readonly int daySinceInstallation;
    public readonly int sessionNumber;
    public readonly int sessionNumberOfDay;
    /// <summary>
    /// Defaults to UtcNow the first time, and the day count below subtracts it from UtcNow.
    /// </summary>
    public readonly PrefVal<DateTime> launchDate =
      PrefVal.player.dateTime("first-launch-date", DateTime.UtcNow);

    public int racesSinceInstallation => races.value;
    public bool isFirstSession => sessionNumber == 1;
    public bool isPayingUser => userUsedIAP.value;
    readonly DateTime sessionStart = DateTime.UtcNow;

    readonly PrefVal<int> races =
      PrefVal.player.integer("races-since-installation", 0);

    readonly PrefVal<bool> firstHomePrefVal =
      PrefVal.player.boolean("first-home", true);
    public bool enteredIntoHomeScreenForFirstTime => firstHomePrefVal.value;
    public TimeSpan sessionTime => DateTime.UtcNow - sessionStart;

    readonly PrefVal<bool> userUsedIAP =
      PrefVal.player.boolean("user-used-iap", false);

    public readonly PrefVal<int> missionFunnelMissionsCompleted =
      PrefVal.player.integer("misson-funnel-missions", 0);

    DrasatorPrefs() {
      var sessionsSinceInstallation =
        PrefVal.player.integer("sessions-since-installation", 0);
      sessionNumber = ++sessionsSinceInstallation.value;
      // Takes the floor of elapsed days, so 1.9 days since the first launch gives day 1.
      daySinceInstallation =
        Mathf.FloorToInt(
          (float) (DateTime.UtcNow - launchDate.value).TotalDays
        );
      var lastSessionDayNumber =
        PrefVal.player.integer("last-session-day-number", daySinceInstallation);
      var sessionsToday =
        PrefVal.player.integer("sessions-number-today", 0);
      // A stored day lower than today's means a new day began; for example, a stored 2 with a
      // current 3 resets sessionsToday to 0, so this session becomes number 1.
      if (lastSessionDayNumber.value < daySinceInstallation) {
        lastSessionDayNumber.value = daySinceInstallation;
        sessionsToday.value = 0;
      }
      sessionNumberOfDay = ++sessionsToday.value;
    }

    public static void init() {
      // Touching instance forces the constructor to run, so the session counters are bumped at a
      // known moment.
      _ = instance;
    }

    public void newRace() => races.value++;
    public void firstHomeExited() => firstHomePrefVal.value = false;
    public void userMadeAnIAP() => userUsedIAP.value = true;
  }
}
