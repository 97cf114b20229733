using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>Scene references of the promo overlay opened from the floating bubble.</summary>
  public class JaltavanPromoAnimationHelper : MonoBehaviour {
    public Text jaltavanDownloadText;
    public GameObject downloadButton, closeButton;
  }
}
