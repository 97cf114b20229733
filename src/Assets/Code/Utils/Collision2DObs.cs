using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The object's collisions as an observable, from the engine's OnCollisionEnter2D and
  /// OnCollisionStay2D messages.
  /// </summary>
  public class Collision2DObs : MonoBehaviour {
    readonly Subject<Collision2D> _collisionEnterStay = new Subject<Collision2D>();
    public com.beltelor.TLPLib.Reactive.IObservable<Collision2D> collisionEnterStay => _collisionEnterStay;

    void OnCollisionEnter2D(Collision2D collision) => _collisionEnterStay.push(collision);
    void OnCollisionStay2D(Collision2D collision) => _collisionEnterStay.push(collision);
  }
}
