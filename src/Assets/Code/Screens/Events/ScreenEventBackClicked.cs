/*
 * Back-click event carrying how many steps to go back; once is one step.
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventBackClicked : ScreenEventSimpleButtonClicked {
    public readonly int times;
    public ScreenEventBackClicked(int times) { this.times = times; }
    public static ScreenEventBackClicked once = new ScreenEventBackClicked(1);
  }
}
