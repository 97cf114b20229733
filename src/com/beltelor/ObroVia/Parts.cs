namespace com.beltelor.ObroVia {
  /// <summary>
  /// Which optional parts of ObroVia this build includes, generated as plain constants.
  /// </summary>
  public static class Parts {
    public const bool obrovia_config = true;
    public const bool firebase = true;
    public const bool obrovia_ads = true;
    public const bool greedygame = true;
  }
}
