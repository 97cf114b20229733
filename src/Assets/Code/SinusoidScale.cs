using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Pulses the local scale along a sine wave while enabled, to draw the eye to a button.
  /// </summary>
  public class SinusoidScale : MonoBehaviour {
    public float amplitude = .05f, speed = 4;
    Vector3 baseScale;
    float timeShift;

    void Awake() { baseScale = transform.localScale; }

    /// <summary>Moves the wave in time, so that neighbouring elements do not pulse together.</summary>
    public void setTimeShift(float shift) { timeShift = shift; }

    void Update() {
      transform.localScale = baseScale * (1 + amplitude * Mathf.Sin((Time.time + timeShift) * speed));
    }

    void OnDisable() { transform.localScale = baseScale; }
  }
}
