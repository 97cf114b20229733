using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A wheel's picture: it follows its physical wheel, or spins by itself in the menus.
  /// </summary>
  public class WheelSprite : MonoBehaviour {
    Rigidbody2D wheel;

    public void init(Rigidbody2D wheel, BaseCar car) => this.wheel = wheel;

    public void rotateWheelsInMenu(float amount) => transform.Rotate(0, 0, -amount, Space.Self);

    /// <summary>Puts the picture on the wheel; a locked wheel keeps its position and only turns.</summary>
    public void onLateUpdate(bool wheelPositionsLocked) {
      if (!wheel) return;
      if (!wheelPositionsLocked) transform.position = wheel.transform.position;
      transform.rotation = wheel.transform.rotation;
    }
  }
}
