namespace com.beltelor.GoogleAnalytics {
  /// <summary>
  /// Sends hits to Google Analytics.
  /// </summary>
  public interface IGAClient {
    void Event(GAEvent data);
    void AppView(GAAppView data);
    void Item(GAItem data);
    void Timing(GATiming data);
  }

  /// <summary>
  /// A custom dimension: its index in the property's settings.
  /// </summary>
  public interface IDimension : IIndexed {}
}
