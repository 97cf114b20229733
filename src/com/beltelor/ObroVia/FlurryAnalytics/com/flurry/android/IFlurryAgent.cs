/*
 * Logs a Flurry event by name, either alone or with string key-value parameters.
 */
using com.beltelor.TLPLib.Android;

namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android {
  public interface IFlurryAgent {
    void logEvent(string eventName);
    void logEvent(string eventName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> parameters);
  }
}
