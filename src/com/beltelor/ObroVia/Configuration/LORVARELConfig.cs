using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// ObroVia's own remote configuration, read from the "obrovia" config.
  /// </summary>
  public class LORVARELConfig {
    public static readonly CfgVer cfgVer = new CfgVer("obrovia-1");

    public readonly IConfig underlying;
    public readonly LinksCfg links;

    public LORVARELConfig(IConfig underlying, Option<GeocodeResult> geocode, string noAdsSku, ITiming timing) {
      this.underlying = underlying;
      links = new LinksCfg(underlying.getSubConfig("links"));
    }

    public override string ToString() => $"{nameof(LORVARELConfig)}[{underlying}]";
  }

  /// <summary>
  /// Base of the errors that come up while applying a loaded configuration.
  /// </summary>
  public abstract class ApplyError {}
}
