using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// A screen was shown; reported to Google Analytics as an app view of that screen.
  /// </summary>
  public class AE_ScreenView : IConvertableToGAAppView {
    public readonly string screenName;
    public string eventName => "screen_view";

    public AE_ScreenView(string screenName) { this.screenName = screenName; }

    public GAAppView toGA() => new GAAppView(screenName);
  }
}
