/*
 * Immutable single flag for tilt controls. The static parser reads it from the
 * tilt-buttons-enabled config key through Config.configParser.flatMapTry, the same way
 * AdvancedSettings is read.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using Config = com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  public struct TiltControlSettings {
    public static readonly Config.Parser<TiltControlSettings> parser =
      Config.configParser.flatMapTry((cfgPath, cfg) => 
        new TiltControlSettings(
          enabled: cfg.getBool("tilt-buttons-enabled")
        )
      );

    public readonly bool enabled;

    public TiltControlSettings(bool enabled) {
      this.enabled = enabled;
    }
    public override string ToString() {
      return "TiltControlSettings" + "[" + ("enabled" + ": " + enabled + ", ") + "]";
    }
  }
}
