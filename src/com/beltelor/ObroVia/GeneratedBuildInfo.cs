namespace com.beltelor.ObroVia {
  /// <summary>
  /// Facts about this build, generated from the project's settings as plain constants. Every key
  /// and id stays empty.
  /// </summary>
  public static class GeneratedBuildInfo {
    public const string bundleIdentifier = "";
    public const string productShortName = "";
  }
}
