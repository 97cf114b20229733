using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// A link out of the game was opened; reported to Google Analytics with the address as action.
  /// </summary>
  public class AE_LinkClicked : IConvertableToGAEvent {
    public readonly string url;
    public string eventName => "link_clicked";

    public AE_LinkClicked(string url) { this.url = url; }

    public GAEvent toGA() => new GAEvent(eventName, url);
  }
}
