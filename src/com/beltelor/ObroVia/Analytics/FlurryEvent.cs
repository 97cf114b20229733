/*
 * Carries a Flurry event name and its string parameter map, and hands the map back unchanged
 * through the IFlurryEvent interface.
 */
using System.Collections.Generic;

namespace com.beltelor.ObroVia.Analytics {
  public class FlurryEvent : IFlurryEvent {
    /// <summary>
    /// One map is shared by all users of this field, so adding keys to it would change the
    /// parameters of every event that uses it.
    /// </summary>
    public static readonly IDictionary<string, string> emptyParamsDoNotMutate = new Dictionary<string, string>();

    public static IDictionary<string, string> createEmptyParams() =>
      new Dictionary<string, string>();

    public string eventName { get; }
    public readonly IDictionary<string, string> flurryParams;

    public FlurryEvent(string eventName, IDictionary<string, string> flurryParams) {
      this.eventName = eventName;
      this.flurryParams = flurryParams;
    }

    IDictionary<string, string> IFlurryEvent.flurryParams() => flurryParams;
  }
}
