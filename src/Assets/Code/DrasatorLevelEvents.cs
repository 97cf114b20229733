/*
 * Lets scene objects raise integer event ids through emitEvent; every instance pushes into one
 * static subject that subscribers read through onTrigger.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Code {
  public class DrasatorLevelEvents : MonoBehaviour {
    public static IObservable<int> onTrigger => _onTrigger;
    private static readonly Subject<int> _onTrigger = new Subject<int>();

    public void emitEvent(int eventId) => _onTrigger.push(eventId);
  }
}
