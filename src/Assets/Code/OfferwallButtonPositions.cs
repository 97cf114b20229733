/*
 * Moves the offerwall button between two anchor transforms, one for the start screen and one for
 * everywhere else.
 */
using UnityEngine;

namespace Assets.Code {
  public class OfferwallButtonPositions : MonoBehaviour {
    [SerializeField] private RectTransform normalPosition;
    [SerializeField] private RectTransform startScreenPosition;
    [SerializeField] private OfferwallButton _button;
    public OfferwallButton button => _button;

    /// <summary>
    /// Passing false keeps the button's local coordinates, so it snaps to the chosen anchor.
    /// </summary>
    public void setPosition(bool inStartScreen) => button.transform.SetParent(
      inStartScreen ? startScreenPosition : normalPosition, false
    );
  }
}
