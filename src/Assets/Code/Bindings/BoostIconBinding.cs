/*
 * Inspector-set references for a boost icon: its enabled and disabled gradients, name, boost type
 * and inner circle image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings {
  public class BoostIconBinding : MonoBehaviour {
    [SerializeField]
    public Gradient boostEnabledGradient;
    [SerializeField]
    public Gradient boostDisabledGradient;
    [SerializeField]
    public string boostName;
    [SerializeField]
    public Assets.Code.Screens.PlayUI.DrasatorPlayUI.BoostType boostType;
    [SerializeField]
    public Image innerCircle;
  }
}
