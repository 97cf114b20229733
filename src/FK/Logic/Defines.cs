namespace FK.Logic {
  /// <summary>
  /// The build's compile-time switches (the symbols of Assets.Configuration.GameDefine); this build
  /// sets none of them.
  /// </summary>
  public static class Defines {
    public const bool ALL_WORLDS_UNLOCKED = false, ALL_CONTENT_UNLOCKED = false;
  }
}
