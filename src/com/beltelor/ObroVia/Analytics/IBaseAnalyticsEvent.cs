namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Anything that can be reported to LORVARELAnalytics; what it becomes depends on which of the
  /// per-provider interfaces it implements.
  /// </summary>
  public interface IBaseAnalyticsEvent {}
}
