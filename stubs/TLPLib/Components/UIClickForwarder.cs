// Replacement of the maker's utility library (com.beltelor.TLPLib): a UI element's clicks as an
// observable. The engine's event system calls OnPointerClick; with no input here, a click is a
// call to it.
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.TLPLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    public Reactive.IObservable<Unit> onClick => _onClick;

    public void OnPointerClick(PointerEventData eventData) => _onClick.push(F.unit);
  }
}
