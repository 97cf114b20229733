/*
 * Immutable fuel and refill settings, built from config by the static parser, which reads max-fuel
 * and fuel-wait-seconds as ints and free-refills as a bool.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Config = com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  public struct AdvancedSettings {
    public static readonly Config.Parser<AdvancedSettings> parser =
      Config.configParser.flatMapTry((cfgPath, cfg) =>
        new AdvancedSettings(
          maxFuel: cfg.getInt("max-fuel"),
          fuelWait: Duration.fromSeconds(cfg.getInt("fuel-wait-seconds")),
          freeRefills: cfg.getBool("free-refills")
        )
      );

    public readonly int maxFuel;
    public readonly Duration fuelWait;
    public readonly bool freeRefills;

    public AdvancedSettings(int maxFuel, Duration fuelWait, bool freeRefills) {
      this.maxFuel = maxFuel;
      this.fuelWait = fuelWait;
      this.freeRefills = freeRefills;
    }

    public override string ToString() 
      => $"{nameof(AdvancedSettings)}[{nameof(maxFuel)}: {maxFuel}, {nameof(fuelWait)}: {fuelWait}, {nameof(freeRefills)}: {freeRefills}, ]";
  }
}
