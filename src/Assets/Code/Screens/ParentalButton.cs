using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>An answer button of the parental gate; a click gives the number it shows.</summary>
  public class ParentalButton : MonoBehaviour {
    [SerializeField] Text label = null;
    int number;

    public IObservable<int> onClick => gameObject.uiClick().map(_ => number);

    public void init(int number) {
      this.number = number;
      label.text = number.ToString();
    }
  }
}
