/*
 * Home click event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventHomeClicked : ScreenEventSimpleButtonClicked {
    ScreenEventHomeClicked() {}
    public static ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
  }
}
