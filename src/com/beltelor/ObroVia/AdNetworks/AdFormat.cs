namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Which ad formats are supported by <see cref="AdNetwork"/>.
  /// </summary>
  public enum AdFormat {
    /// <summary>
    /// Same first three names as AdType, which adds Offerwall.
    /// </summary>
    Banner, Interstitial, Incentivized
  }
}
