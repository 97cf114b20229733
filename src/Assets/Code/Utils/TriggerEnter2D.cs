using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The colliders entering this object's triggers, as an observable, from the engine's
  /// OnTriggerEnter2D message.
  /// </summary>
  public class TriggerEnter2D : MonoBehaviour, IMB_OnTriggerEnter2D {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public com.beltelor.TLPLib.Reactive.IObservable<Collider2D> triggerEnter => _triggerEnter;

    public void OnTriggerEnter2D(Collider2D collider) => _triggerEnter.push(collider);
  }
}
