// Stand-in for the Unity engine (UnityEngine.Events): an event whose listeners are wired in the
// editor; Invoke calls them in order. AddListener is how code (or a test) wires one here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();

  [Serializable]
  public class UnityEvent {
    readonly List<UnityAction> listeners = new List<UnityAction>();

    public void AddListener(UnityAction call) => listeners.Add(call);

    public void Invoke() {
      foreach (var listener in listeners.ToArray()) listener();
    }
  }
}
