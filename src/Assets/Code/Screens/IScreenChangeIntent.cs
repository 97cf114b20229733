namespace Assets.Code.Screens {
  /// <summary>
  /// Why a screen is shown: what it should do as it opens (DefaultIntent when nothing special).
  /// </summary>
  public interface IScreenChangeIntent {}
}
