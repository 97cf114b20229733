/*
 * Inspector data only: a transform, and a choice between a car or a motorcycle drive animation.
 */
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class DrasatorCarSpritesBinding : MonoBehaviour {
    public enum DriveAnimation { CAR, MOTORCYCLE }

    public Transform drasatorPosition;
    public DriveAnimation driveAnimation;
  }
}
