namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// An event that goes to Google Analytics in one of the forms of IConvertableToGAExts.submit.
  /// </summary>
  public interface IConvertableToGA : IAnalyticsEvent {}
}
