using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// Scene references of the panel that refills the energy (gas): for free, bought or for a video.
  /// </summary>
  public class GasRefillPanelBinding : MonoBehaviour {
    public GameObject closeButton, freeRefill, buyRefill, watchVideo;

    /// <summary>The free refill button shows only where the settings allow free refills.</summary>
    public void freeRefillEnabled(bool enabled) => freeRefill.SetActive(enabled);
  }
}
