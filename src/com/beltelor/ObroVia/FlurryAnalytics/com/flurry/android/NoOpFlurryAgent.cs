using System.Collections.Generic;

namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android {
  /// <summary>
  /// Sends nothing: this build has no Flurry.
  /// </summary>
  public class NoOpFlurryAgent : IFlurryAgent {
    public static readonly NoOpFlurryAgent instance = new NoOpFlurryAgent();
    NoOpFlurryAgent() {}

    public void logEvent(string eventName) {}
    public void logEvent(string eventName, IEnumerable<KeyValuePair<string, string>> parameters) {}
  }
}
