namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Named events; the per-provider event interfaces extend this one.
  /// </summary>
  public interface IAnalyticsEvent : IBaseAnalyticsEvent {
    /// <summary>
    /// Name of our analytics event.
    /// </summary>
    string eventName { get; }
  }
}
