using System.Collections.Generic;
using System.Collections.Immutable;

namespace Assets.Code {
  public interface IBeltarixTDEvent : com.beltelor.ObroVia.Analytics.IAnalyticsEvent {
    IDictionary<string, string> beltarixParams { get; }
  }

  /// <summary>
  /// Carries several Beltarix events as one base event for a single report.
  /// </summary>
  public interface IBeltarixTDEvents : com.beltelor.ObroVia.Analytics.IBaseAnalyticsEvent {
    ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }
  }
}
