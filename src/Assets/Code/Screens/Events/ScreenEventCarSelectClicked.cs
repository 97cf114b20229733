/*
 * Car-select click event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventCarSelectClicked : ScreenEventSimpleButtonClicked {
    ScreenEventCarSelectClicked() {}
    public static ScreenEventCarSelectClicked instance = new ScreenEventCarSelectClicked();
  }
}
