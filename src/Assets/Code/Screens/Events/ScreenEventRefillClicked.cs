/*
 * Refill click event holding one of three modes; ToString gives, for example,
 * "ScreenEventRefillClicked[mode: Buy]".
 */
namespace Assets.Code.Screens.Events {
  public class ScreenEventRefillClicked : ScreenEvent {
    public enum Mode { Free, Buy, WatchAd }
    public readonly Mode mode;

    public ScreenEventRefillClicked(Mode mode) { this.mode = mode; }

    public override string ToString() => $"{nameof(ScreenEventRefillClicked)}[{nameof(mode)}: {mode}]";
  }
}
