/*
 * Defines the GA-only session_keep_alive event, which carries just its name.
 */
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_SessionKeepAlive : IConvertableToGAEvent {
    public string eventName => "session_keep_alive";
    public GAEvent toGA() => new GAEvent(eventName);
  }
}
