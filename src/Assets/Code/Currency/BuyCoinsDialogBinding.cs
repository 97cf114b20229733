/*
 * Holds an Inspector-assigned list of BuyCoinsButton references, one per coin purchase option in
 * the dialog.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Code.Currency {
  public class BuyCoinsDialogBinding : MonoBehaviour {
    public List<BuyCoinsButton> buyCoinsButtons;
  }
}
