/*
 * Holds Inspector-assigned references for one coin purchase button: its click forwarder and the
 * text fields for amount, free amount and price.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class BuyCoinsButton : MonoBehaviour {
    public UIClickForwarder button;
    public Text amount;
    public Text freeAmount;
    public Text price;
  }
}
