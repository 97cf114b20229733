namespace Assets.Code.GameType {
  /// <summary>The data of the Advanced version.</summary>
  public class DataForGameTypeAdvanced : DataForGameTypeFKR { }
}
