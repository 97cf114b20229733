/*
 * Shrinks the element by downScale while it is pressed and restores its earlier scale on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Utils {
  /// <summary>
  /// Shrinks the UI element a little while it is held down.
  /// </summary>
  public class UIDownScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public float downScale = 0.9f;
    Vector3 upScale;
    bool down;

    public void pointerDown() {
      // Without the flag a second press would shrink it again and store the shrunk scale for the
      // restore, e.g. 0.9 then 0.81.
      if (!enabled || down) return;
      down = true;
      upScale = transform.localScale;
      transform.localScale = upScale * downScale;
    }

    public void pointerUp() {
      if (!down) return;
      down = false;
      transform.localScale = upScale;
    }

    public void OnPointerDown(PointerEventData eventData) => pointerDown();
    public void OnPointerUp(PointerEventData eventData) => pointerUp();
  }
}
