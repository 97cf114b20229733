namespace Assets.Code.Screens.Events {
  /// <summary>
  /// Something a screen asks the game to do; screens push these to their event stream and the init
  /// parts handle them.
  /// </summary>
  public abstract class ScreenEvent {}

  /// <summary>A screen event that comes from pressing one of the screen's buttons.</summary>
  public interface ScreenButtonClickEvent {}
}
