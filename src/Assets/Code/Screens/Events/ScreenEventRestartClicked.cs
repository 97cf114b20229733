/*
 * Restart click event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventRestartClicked : ScreenEventSimpleButtonClicked {
    ScreenEventRestartClicked() {}
    public static ScreenEventRestartClicked instance = new ScreenEventRestartClicked();
  }
}
