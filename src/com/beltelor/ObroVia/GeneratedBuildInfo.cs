using System.Collections.Immutable;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// Facts about this build, generated from the project's settings as plain constants. Every key
  /// and id stays empty.
  /// </summary>
  public static class GeneratedBuildInfo {
    public const string bundleIdentifier = "";
    public const string productShortName = "";
    public const string productName = "";
    public const string bundleVersion = "";
    public const string sentryDSN = "";
    public const string androidPublicKey = "";
    public static readonly ImmutableArray<string> analyticsIds = ImmutableArray<string>.Empty;
    /// <summary>Config addresses that replace the production ones in debug builds; none.</summary>
    public const string customTestGameConfig = "", customTestObroViaConfig = "";
  }
}
