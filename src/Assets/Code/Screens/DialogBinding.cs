using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The dialog prefab's parts, set up by the floating windows and dialogs that borrow it.
  /// </summary>
  public class DialogBinding : MonoBehaviour {
  }
}
