using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The object's collisions as an observable, from the engine's OnCollisionEnter2D message only:
  /// one event a contact, where <see cref="Collision2DObs"/> also repeats it every step it lasts.
  /// </summary>
  public class CollisionEnter2D : MonoBehaviour, IMB_OnCollisionEnter2D {
    readonly Subject<Collision2D> _collisionEnter = new Subject<Collision2D>();
    public com.beltelor.TLPLib.Reactive.IObservable<Collision2D> collisionEnter => _collisionEnter;

    public void OnCollisionEnter2D(Collision2D collision) => _collisionEnter.push(collision);
  }
}
