/*
 * Pause click event with two shared instances that differ only in forceAd; the private constructor
 * allows no others.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventPauseClicked : ScreenEventSimpleButtonClicked {
    public readonly bool forceAd;
    ScreenEventPauseClicked(bool forceAd) { this.forceAd = forceAd; }
    public static ScreenEventPauseClicked instanceSkipAd = new ScreenEventPauseClicked(false);
    public static ScreenEventPauseClicked instanceForceAd = new ScreenEventPauseClicked(true);
  }
}
