namespace Assets.Code {
  /// <summary>The versions of the game that this source builds.</summary>
  public enum GameFlavor { FKRs, Advanced, Pony }

  /// <summary>Facts about this build, generated from the project's settings as plain constants.</summary>
  public static class FKRsGeneratedBuildInfo {
    public const GameFlavor flavor = GameFlavor.FKRs;
  }
}
