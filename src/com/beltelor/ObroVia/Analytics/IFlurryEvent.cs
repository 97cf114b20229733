/*
 * Flurry events: a named event with string parameters, and a bundle that carries several such
 * events as one base event.
 */
using System.Collections.Generic;

namespace com.beltelor.ObroVia.Analytics {
  public interface IFlurryEvent : IAnalyticsEvent {
    IDictionary<string, string> flurryParams();
  }

  public interface IFlurryEvents : IBaseAnalyticsEvent {
    System.Collections.Immutable.ImmutableList<IFlurryEvent> flurryEvents { get; }
  }
}
