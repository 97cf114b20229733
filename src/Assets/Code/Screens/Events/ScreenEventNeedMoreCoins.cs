/*
 * Need-more-coins event; the private constructor leaves one shared instance.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventNeedMoreCoins : ScreenEventSimpleButtonClicked
  {
    ScreenEventNeedMoreCoins() { }
    public static ScreenEventNeedMoreCoins instance = new ScreenEventNeedMoreCoins();
  }
}
