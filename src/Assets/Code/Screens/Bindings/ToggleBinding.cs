using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A button that shows whether its setting is on: one look while on, another while off.</summary>
  public class ToggleBinding : MonoBehaviour {
    [SerializeField] GameObject onState, offState;

    public IObservable<Unit> uiClick => gameObject.uiClick();

    public void setEnabled(bool enabled) {
      onState.SetActive(enabled);
      offState.SetActive(!enabled);
    }
  }
}
