/*
 * Whether play is running or paused; only these two states exist.
 */
namespace Assets.Code.Screens.PlayUI {
  public enum PauseState {
    PLAYING, PAUSED
  }
}
