using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// The sprite that stands for this object when its hit and drive sounds are looked up, for
  /// objects that don't draw a sprite of their own, e.g. terrain.
  /// </summary>
  public class SpriteSoundReference : MonoBehaviour {
    public Sprite sprite;
  }
}
