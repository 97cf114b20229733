using Assets.Code.Currency;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A tab-like button that shows whether its setting is on.</summary>
  public class ToggleBinding : TabButton {
    public IObservable<Unit> uiClick => clickForwarder.onClick;

    public void setEnabled(bool enabled) => selected = enabled;
  }
}
