namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// NOTE: Ordinals should match the ones in Java int arrays.
  /// </summary>
  public enum AdType : byte {
    /// <summary>
    /// Offerwall is last at 3; append new types so Java ordinals keep matching.
    /// </summary>
    Banner, Interstitial, Incentivized, Offerwall
  }
}
