/*
 * Holds inspector references to the popup's text fields, image and close button, so other code can
 * fill and wire them.
 */
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;

namespace Assets.Code.UI {
    public class BuyWorldPopUpBinding : MonoBehaviour {
        [SerializeField] public Text worldName;
        [SerializeField] public Text description;
        [SerializeField] public Text price;
        [SerializeField] public Transform worldImage;
        [SerializeField] public UIClickForwarder closeButton;
    }
}
