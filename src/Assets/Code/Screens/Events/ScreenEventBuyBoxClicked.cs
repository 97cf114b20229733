/*
 * Buy-box click event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventBuyBoxClicked : ScreenEventSimpleButtonClicked {
    ScreenEventBuyBoxClicked() {}
    public static ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();
  }
}
