/*
 * Shows or hides one serialized child object that marks the bar as active.
 */
using UnityEngine;

namespace Assets.Code.Currency {
  public class EnergyBar : MonoBehaviour {
    [SerializeField] GameObject active;

    public void setActiveState(bool state) { active.SetActive(state); }
  }
}
