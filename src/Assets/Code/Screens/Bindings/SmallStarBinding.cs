using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A star slot that shows its star once the star is earned.</summary>
  public class SmallStarBinding : MonoBehaviour {
    [SerializeField] GameObject star;

    public void setActive(bool active) => star.SetActive(active);
  }
}
