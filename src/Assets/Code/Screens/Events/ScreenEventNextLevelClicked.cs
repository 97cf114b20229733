/*
 * Next-level click event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventNextLevelClicked : ScreenEventSimpleButtonClicked {
    ScreenEventNextLevelClicked() {}
    public static ScreenEventNextLevelClicked instance = new ScreenEventNextLevelClicked();
  }
}
