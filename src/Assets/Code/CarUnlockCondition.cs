using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// On a car's sprites: the stars the world must have given before the car can be chosen.
  /// </summary>
  public class CarUnlockCondition : MonoBehaviour {
    public int starCount;
  }
}
