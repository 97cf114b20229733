/*
 * Holds disabled and enabled images and a state enum: empty, inactive, active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings {
  public class BoostLevelBinding : MonoBehaviour {
    [SerializeField]
    Image disable;

    [SerializeField]
    Image enabled;

    public enum state {
      empty,
      inactive,
      active
    }
  }
}
