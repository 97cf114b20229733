namespace Assets.Code.Screens {
  /// <summary>
  /// Covers the screens while a level's scene loads; shown and hidden directly by the level start.
  /// </summary>
  public class LoadingScreen : Screen { }
}
