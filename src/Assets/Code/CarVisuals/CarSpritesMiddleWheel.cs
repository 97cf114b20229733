/*
 * Each frame places this transform on the line between the left and right wheels and turns it to
 * that line's slope. It can also copy the left wheel's spin onto another wheel.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  [AdvancedInspector(true)]
  public class CarSpritesMiddleWheel : MonoBehaviour, IMB_Update {
    [SerializeField] Transform leftWheel;
    [SerializeField] Transform rightWheel;
    [SerializeField] float positionRatio = 0.5f;

    #region optional

    [Group("Optional"), SerializeField]
    Transform wheelToRotate;

    #endregion

    public void Update() { run(); }

    [Inspect(Priority = 1)]
    void run() {
      var l = leftWheel.localPosition;
      var r = rightWheel.localPosition;
      var leftToRight = r - l;

      // With positionRatio 0.5 and wheels at (0,0) and (2,2), this sets the position to (1,1) and
      // the angle to 45 degrees.
      transform.localPosition = l + leftToRight * positionRatio;
      transform.localRotation = Quaternion.Euler(
        0,
        0,
        Mathf.Atan2(leftToRight.y, leftToRight.x) * Mathf.Rad2Deg);
      if (wheelToRotate) wheelToRotate.localRotation = leftWheel.localRotation;
    }
  }
}
