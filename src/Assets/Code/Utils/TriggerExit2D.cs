using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The colliders leaving this object's triggers, as an observable, from the engine's
  /// OnTriggerExit2D message.
  /// </summary>
  public class TriggerExit2D : MonoBehaviour, IMB_OnTriggerExit2D {
    readonly Subject<Collider2D> _triggerExit = new Subject<Collider2D>();
    public com.beltelor.TLPLib.Reactive.IObservable<Collider2D> triggerExit => _triggerExit;

    public void OnTriggerExit2D(Collider2D collider) => _triggerExit.push(collider);
  }
}
