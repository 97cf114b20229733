/*
 * Keeps the GA and Firebase event-name whitelists as string sets in player preferences, reached
 * through one shared instance.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsSettings {
    public static readonly LORVARELAnalyticsSettings instance = new LORVARELAnalyticsSettings();

    private LORVARELAnalyticsSettings() { }

    /// <summary>
    /// The preference key is built from the name. For example, "GA" gives
    /// "LORVARELAnalyticsSettings_GA_whitelist_v2".
    /// </summary>
    private static PrefVal<ImmutableHashSet<string>> init(string name) =>
      PrefVal.player.hashSet(
        $"LORVARELAnalyticsSettings_{name}_whitelist_v2", 
        PrefVal.stringSerialize, PrefVal.stringDeserialize, 
        null, true
      );

    /// <summary>
    /// The names are used with the case given here, so the Firebase key is
    /// LORVARELAnalyticsSettings_firebase_whitelist_v2, in lower case.
    /// </summary>
    public readonly PrefVal<ImmutableHashSet<string>> gaWhitelist = init("GA");
    public readonly PrefVal<ImmutableHashSet<string>> firebaseWhitelist = init("firebase");
  }
}
