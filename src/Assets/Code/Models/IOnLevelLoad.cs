namespace Assets.Code.Models {
  /// <summary>
  /// Object that expects to be resurrected across level loads.
  /// </summary>
  public interface IOnLevelLoad {
    /// <summary>
    /// Runs again on each level load, so it must cope with repeated calls.
    /// </summary>
    void run();
  }
}
