using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// The sound the car makes when it hits this body. It goes before the hit sounds the level part
  /// gives by sprite.
  /// </summary>
  public class SoundOnCarCollision : MonoBehaviour {
    public SoundInfo sound;
  }
}
