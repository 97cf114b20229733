using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Swings the object back and forth by <see cref="offset"/> along a sine wave, around its start
  /// position or around <see cref="customPos"/> when that is set.
  /// </summary>
  public class SinusoidMove : MonoBehaviour {
    public Vector3 offset = new Vector3(0, 30, 0);
    public float speed = 4;
    public Option<Vector3> customPos = F.none<Vector3>();
    Vector3 startPos;

    void Start() { startPos = transform.localPosition; }

    void Update() {
      transform.localPosition =
        customPos.getOrElse(startPos) + offset * Mathf.Sin(Time.time * speed);
    }
  }
}
