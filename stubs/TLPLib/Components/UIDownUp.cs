// Replacement of the maker's utility library (com.beltelor.TLPLib): UI elements that tell when they
// are held down. The engine's event system calls their pointer handlers; with no input here, a
// press is a call to them.
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components {
  /// <summary>Whether the element is held down now.</summary>
  public class UIDownUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public bool isDown { get; private set; }

    public void OnPointerDown(PointerEventData eventData) => isDown = true;
    public void OnPointerUp(PointerEventData eventData) => isDown = false;
  }

  /// <summary>The element's presses as an observable.</summary>
  public class UIDownUpForwarder : MonoBehaviour, IPointerDownHandler {
    readonly Subject<Unit> _onDown = new Subject<Unit>();
    public Reactive.IObservable<Unit> onDown => _onDown;

    public void OnPointerDown(PointerEventData eventData) => _onDown.push(F.unit);
  }
}
