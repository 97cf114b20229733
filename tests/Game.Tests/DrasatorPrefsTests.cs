/*
 * Tests DrasatorPrefs' session counters, which advance each time an instance is made through its
 * non-public constructor, as at a start of the game. Each test begins with empty PlayerPrefs, so
 * its first launch is the first session. The day counts come from the stored first launch date,
 * compared with the current time.
 */
using System;
using Assets.Code;
using com.beltelor.TLPLib.Data;
using Xunit;

namespace Game.Tests {
  public class DrasatorPrefsTests : EngineTest {
    /// <summary>A start of the game: the counters advance when the prefs object is made.</summary>
    static DrasatorPrefs launch() => (DrasatorPrefs) Activator.CreateInstance(typeof(DrasatorPrefs), nonPublic: true);

    [Fact]
    public void sessionsAreCountedInAllAndPerDay() {
      var first = launch();
      Assert.True(first.isFirstSession);
      Assert.Equal(1, first.sessionNumberOfDay);

      var second = launch();
      Assert.False(second.isFirstSession);
      Assert.Equal(2, second.sessionNumber);
      Assert.Equal(2, second.sessionNumberOfDay);
      Assert.Equal(0, second.daySinceInstallation);
    }

    [Fact]
    public void aNewDayStartsTheDaysCountAgain() {
      launch();
      launch();
      // Moving the stored first launch date back one day and one minute makes the next launch fall
      // on the day after installation: day 1, session 3 in all and session 1 of that day.
      PrefVal.player.dateTime("first-launch-date", DateTime.UtcNow).value = DateTime.UtcNow.AddDays(-1).AddMinutes(-1);

      var nextDay = launch();

      Assert.Equal(1, nextDay.daySinceInstallation);
      Assert.Equal(3, nextDay.sessionNumber);
      Assert.Equal(1, nextDay.sessionNumberOfDay);
    }

    [Fact]
    public void theFirstLaunchIsDayZeroInATimeZoneBehindUtc() {
      var zone = Environment.GetEnvironmentVariable("TZ");
      // TZ is set to a zone behind UTC and the cached zone data is cleared so that local time is
      // worked out again; the finally block puts the old value back and clears the cache again, so
      // later tests use the process's own zone.
      Environment.SetEnvironmentVariable("TZ", "America/New_York");
      TimeZoneInfo.ClearCachedData();
      try {
        Assert.Equal(0, launch().daySinceInstallation);
      } finally {
        Environment.SetEnvironmentVariable("TZ", zone);
        TimeZoneInfo.ClearCachedData();
      }
    }
  }
}
