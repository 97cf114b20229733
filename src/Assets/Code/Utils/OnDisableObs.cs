using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The object's OnDisable message as an observable: an event each time the object or this
  /// component is disabled, destroying it included.
  /// </summary>
  public class OnDisableObs : MonoBehaviour, IMB_OnDisable {
    readonly Subject<Unit> _onDisable = new Subject<Unit>();
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> onDisable => _onDisable;

    public void OnDisable() => _onDisable.push(F.unit);
  }
}
