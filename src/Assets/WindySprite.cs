using UnityEngine;

namespace Assets {
  /// <summary>
  /// Draws the sprite as a mesh whose vertex colours make it sway in the wind of the shared windy
  /// material (see WindySpriteHelper and WindySpriteManager).
  /// </summary>
  [RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
  public class WindySprite : MonoBehaviour {
    public enum Type { CIRCULAR, LINEAR }

    public Sprite sprite;
    public Type type;
    public byte shift;

    void Awake() {
      if (!sprite) return;
      GetComponent<MeshFilter>().mesh =
        WindySpriteHelper.getModifiedMesh(new WindySpriteHelper.WindySpriteData(sprite, type, shift), false);
      GetComponent<MeshRenderer>().material = WindySpriteHelper.getDefaultMaterial();
    }
  }
}
