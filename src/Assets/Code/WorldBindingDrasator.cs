using UnityEngine;

namespace Assets.Code {
  /// <summary>A world of this version, with the artwork its world select button shows.</summary>
  public class WorldBindingDrasator : WorldBinding {
    public GameObject worldImage;
    public float worldImageScale = 1;
    public Vector3 worldImageOffset;
  }
}
