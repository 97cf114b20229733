using UnityEngine.UI;

namespace Assets.Code.Utils {
  /// <summary>
  /// An invisible graphic: it draws nothing but lets a UI object without a picture of its own catch
  /// taps.
  /// </summary>
  public class UIEventsHack : Graphic { }
}
