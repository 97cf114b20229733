using System;
using Assets.Code.Configuration;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// Fuel for races: a tank of maxFuel units, one unit spent per race and one unit regained every
  /// fuelWait while the tank is not full. The fuel and the time the current wait started are kept
  /// in prefs, so the units regained while the game was closed are there at the next start.
  /// </summary>
  public class AdvancedGameModel {
    readonly AdvancedSettings settings;
    readonly IRxRef<int> fuel;
    /// <summary>
    /// UTC time from which the next unit is counted. Only read while the tank is not full; it is
    /// set when the tank stops being full and moved on by one wait per regained unit.
    /// </summary>
    readonly PrefVal<DateTime> waitStart;

    /// <summary>
    /// Units in the tank, from 0 to maxFuel; it changes only through the methods below.
    /// </summary>
    public IRxVal<int> currentFuel => fuel;
    public int maxFuel => settings.maxFuel;
    /// <summary>
    /// Whether the refill panel may offer a refill for free.
    /// </summary>
    public bool freeRefills => settings.freeRefills;
    /// <summary>
    /// Whether a won race gives one unit back. The settings have no key for it, so it is off.
    /// </summary>
    public bool rewardFuelOnWin => false;

    TimeSpan fuelWait => TimeSpan.FromMilliseconds(settings.fuelWait.millis);

    public AdvancedGameModel(AdvancedSettings settings) {
      this.settings = settings;
      // A first start has a full tank.
      fuel = PrefVal.player.integer("fuel-current", settings.maxFuel, forceInsert: true).toRxRef();
      waitStart = PrefVal.player.dateTime("fuel-wait-start", DateTime.UtcNow, forceInsert: true);
      // A smaller maxFuel in new settings cuts a fuller stored tank down to it.
      setFuel(fuel.value);
      regain();
      // Checked every second, so a unit regained during play shows without waiting for a race.
      ASync.EveryXSeconds(1, () => {
        regain();
        return true;
      });
    }

    /// <summary>
    /// Time left until the next unit comes back; zero with a full tank. For example with a 180 s
    /// wait started 65 s ago this gives 1:55.
    /// </summary>
    public TimeSpan timeTillRefill() {
      var now = DateTime.UtcNow;
      var units = unitsRegained(now);
      if (fuel.value + units >= maxFuel) return TimeSpan.Zero;
      var left = waitStartAt(now) + TimeSpan.FromTicks(fuelWait.Ticks * (units + 1)) - now;
      return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    /// <summary>
    /// Time left until the tank is full: the rest of the current wait plus one whole wait for
    /// every other missing unit. For example 7 of 10 units, 180 s waits and 60 s into the current
    /// one give 2 + 3 + 3 minutes.
    /// </summary>
    public Duration durationToFullyRefill {
      get {
        var missing = maxFuel - fuel.value - unitsRegained(DateTime.UtcNow);
        if (missing <= 0) return new Duration(0);
        return (timeTillRefill() + TimeSpan.FromTicks(fuelWait.Ticks * (missing - 1))).toDuration();
      }
    }

    /// <summary>
    /// One unit more, up to maxFuel; a full tank stays full. The running wait is not restarted.
    /// </summary>
    public void gotFuel() {
      regain();
      setFuel(fuel.value + 1);
    }

    /// <summary>
    /// One unit less for a race; an empty tank stays empty. Spending from a full tank starts the
    /// wait for the next unit now.
    /// </summary>
    public void useFuel() {
      regain();
      setFuel(fuel.value - 1);
    }

    /// <summary>
    /// Fills the tank to maxFuel, e.g. after a bought or free refill.
    /// </summary>
    public void fullRefill() => setFuel(maxFuel);

    /// <summary>
    /// Empties the tank (for the debug console). From a full tank the wait starts now.
    /// </summary>
    public void clearEnergy() {
      regain();
      setFuel(0);
    }

    /// <summary>
    /// Adds the units whose wait has passed. The wait start moves on by those waits only, so the
    /// part of a wait already passed counts towards the next unit.
    /// </summary>
    void regain() {
      var now = DateTime.UtcNow;
      // A device clock set back before the wait start restarts the wait now.
      if (waitStart.value > now) waitStart.value = now;
      var units = unitsRegained(now);
      if (units <= 0) return;
      // The wait start is moved before the fuel changes, so listeners of currentFuel already read
      // the new times.
      waitStart.value += TimeSpan.FromTicks(fuelWait.Ticks * units);
      setFuel(fuel.value + units);
    }

    /// <summary>
    /// Whole waits passed since the wait start, but no more than the tank misses. A zero wait
    /// fills the tank at once.
    /// </summary>
    int unitsRegained(DateTime now) {
      var missing = maxFuel - fuel.value;
      if (missing <= 0) return 0;
      if (fuelWait <= TimeSpan.Zero) return missing;
      var waits = (now - waitStartAt(now)).Ticks / fuelWait.Ticks;
      return (int) Math.Min(waits, missing);
    }

    /// <summary>
    /// The stored wait start, or now if the device clock was set back before it (regain then
    /// stores now as well).
    /// </summary>
    DateTime waitStartAt(DateTime now) => waitStart.value > now ? now : waitStart.value;

    void setFuel(int value) {
      var clamped = Math.Max(0, Math.Min(maxFuel, value));
      // Nothing is regained while the tank is full, so the first unit's wait starts when it stops
      // being full.
      if (fuel.value >= maxFuel && clamped < maxFuel) waitStart.value = DateTime.UtcNow;
      fuel.value = clamped;
    }
  }
}
