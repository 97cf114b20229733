/*
 * Inspector-assigned references to a dialog's two tab buttons and its buy button.
 */
using com.beltelor.TLPLib.Components;
using UnityEngine;

namespace Assets.Code.Currency {
  public class BuyEnergyDialogBinding : MonoBehaviour {
    [SerializeField] public TabButton buyRefill;
    [SerializeField] public TabButton watchVideo;
    public BuyCoinsButton buyButton;
  }
}
