// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and ScriptableObject.
// A component reaches its game object's transform, tag and components; Behaviour.enabled sends
// OnEnable/OnDisable; a MonoBehaviour gets its messages by name from the frame loop (Frames) and runs
// coroutines; ScriptableObject.CreateInstance fills fields as the serializer does and sends Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Component : Object {
    internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go?.tr;

    public string tag {
      get => go.tag;
      set => go.tag = value;
    }

    public bool CompareTag(string tag) => go.tag == tag;

    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) =>
      go.GetComponentsInChildren(includeInactive, result);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
  }

  public class Behaviour : Component {
    internal bool enabledFlag = true;

    public bool enabled {
      get => enabledFlag;
      set {
        if (enabledFlag == value) return;
        enabledFlag = value;
        if (this is MonoBehaviour mb) Lifecycle.enabledChanged(mb);
      }
    }

  }

  public class MonoBehaviour : Behaviour {
    // Attached behaviours by instance id: the frame loop sends their messages in creation order.
    internal static readonly SortedDictionary<int, MonoBehaviour> all = new SortedDictionary<int, MonoBehaviour>();

    // awoken: Awake was sent; isLive: OnEnable was sent and OnDisable not since; started: Start was sent.
    internal bool awoken, isLive, started;

    public Coroutine StartCoroutine(IEnumerator routine) {
      if (routine == null) throw new NullReferenceException("routine is null");
      if (go is null || !go.activeInHierarchy) {
        Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
        return null;
      }
      return Scheduler.start(this, routine);
    }

    public void StopCoroutine(Coroutine routine) => Scheduler.stop(routine);
    public void StopCoroutine(IEnumerator routine) => Scheduler.stop(this, routine);
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type) {
      var so = (ScriptableObject)Activator.CreateInstance(type, true);
      Serial.fillDefaults(so);
      Messages.send(so, "Awake");
      Messages.send(so, "OnEnable");
      return so;
    }
  }
}
