/*
 * Immutable pair of unlock settings: a float world unlock duration, whose unit is not fixed here,
 * and a flag for day unlocks.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  public struct GeneralGameSettingsKids {
    public readonly float worldUnlockDuration;
    public readonly bool dayUnlocks;

    public GeneralGameSettingsKids(float worldUnlockDuration, bool dayUnlocks) {
      this.worldUnlockDuration = worldUnlockDuration;
      this.dayUnlocks = dayUnlocks;
    }

    public override string ToString() 
      => $"{nameof(GeneralGameSettings)}[{nameof(worldUnlockDuration)}: {worldUnlockDuration}, {nameof(dayUnlocks)}: {dayUnlocks}, ]";
  }
}
