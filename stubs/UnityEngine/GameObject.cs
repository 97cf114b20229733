// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the
// transform hierarchy. Components are really attached and found by type (interfaces too); SetActive,
// reparenting and AddComponent send Awake/OnEnable/OnDisable by name as Unity does (see Lifecycle).
// A new object belongs to the active scene; an object under a parent belongs to its root's scene.
// SendMessage calls the behaviours' method of that name that takes the value (a trigger's or a
// collision's message, as the start's physics input sends it).
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal Transform tr;
    internal bool activeFlag = true;
    // The scene of this object while it is a root (see sceneOf).
    internal SceneManagement.SceneData scene;

    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) : this(name, false) { }

    public GameObject(string name, params Type[] components) : this(name, false) {
      foreach (var type in components) AddComponent(type);
    }

    internal GameObject(string name, bool rectTransform) {
      objName = name;
      scene = SceneManagement.SceneManager.activeData;
      tr = rectTransform ? new RectTransform() : new Transform();
      attach(tr);
      Transform.roots.Add(tr);
    }

    public Transform transform => tr;
    public GameObject gameObject => this;
    public bool activeSelf => activeFlag;
    public bool activeInHierarchy => activeFlag && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

    public void SetActive(bool value) {
      if (activeFlag == value) return;
      activeFlag = value;
      Lifecycle.refresh(this);
    }

    public bool CompareTag(string tag) => this.tag == tag;

    // The message to each behaviour of this object that has a method of that name taking the value.
    public void SendMessage(string methodName, object value) {
      foreach (var c in components.ToArray())
        if (c is MonoBehaviour mb && !mb.destroyed) Messages.send(mb, methodName, value);
    }

    internal void attach(Component c) {
      c.go = this;
      components.Add(c);
      if (c is MonoBehaviour mb) MonoBehaviour.all[mb.GetInstanceID()] = mb;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType) {
      if (componentType == typeof(Transform)) return tr;
      if (componentType == typeof(RectTransform)) {
        if (!(tr is RectTransform)) useRectTransform();
        return tr;
      }
      foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
        if (rc.m_Type0 != null && GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
      var c = (Component)Activator.CreateInstance(componentType, true);
      Serial.fillDefaults(c);
      attach(c);
      if (c is MonoBehaviour mb && activeInHierarchy) Lifecycle.wake(mb);
      return c;
    }

    // A RectTransform takes the place of the plain Transform, as in Unity.
    void useRectTransform() {
      var old = tr;
      var rt = new RectTransform();
      rt.go = this;
      rt.parentT = old.parentT;
      var siblings = old.siblings;
      siblings[siblings.IndexOf(old)] = rt;
      foreach (var child in old.children) child.parentT = rt;
      rt.children.AddRange(old.children);
      rt.copyFrom(old);
      components[components.IndexOf(old)] = rt;
      tr = rt;
      old.kill();
    }

    public T GetComponent<T>() {
      foreach (var c in components) if (c is T t) return t;
      return default;
    }

    public Component GetComponent(Type type) {
      foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
      return null;
    }

    public T[] GetComponents<T>() {
      var found = new List<T>();
      foreach (var c in components) if (c is T t) found.Add(t);
      return found.ToArray();
    }

    public T GetComponentInChildren<T>() {
      var all = new List<GameObject>();
      collect(all, false);
      foreach (var g in all) {
        var t = g.GetComponent<T>();
        if (t != null) return t;
      }
      return default;
    }

    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      var found = new List<T>();
      GetComponentsInChildren(includeInactive, found);
      return found.ToArray();
    }

    public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
      result.Clear();
      var all = new List<GameObject>();
      collect(all, includeInactive);
      foreach (var g in all)
        foreach (var c in g.components)
          if (c is T t) result.Add(t);
    }

    public T GetComponentInParent<T>() {
      for (var t = tr; t is not null; t = t.parentT) {
        if (!t.go.activeInHierarchy) continue;
        var found = t.go.GetComponent<T>();
        if (found != null) return found;
      }
      return default;
    }

    // The scene this object is in: that of its root.
    internal SceneManagement.SceneData sceneOf() {
      var t = tr;
      while (t.parentT is not null) t = t.parentT;
      return t.go.scene;
    }

    // This object and those under it, depth first; without inactive ones unless asked.
    internal void collect(List<GameObject> into, bool includeInactive) {
      if (!includeInactive && !activeInHierarchy) return;
      into.Add(this);
      foreach (var child in tr.children) child.go.collect(into, includeInactive);
    }

    // An active object by name, or by a path of names ("Level/Start Position"; a leading '/' means
    // that the first name is a root).
    public static GameObject Find(string name) {
      var path = name.Split('/');
      var fromRoot = name.StartsWith("/");
      var start = fromRoot ? 1 : 0;
      foreach (var o in live.Values) {
        if (!(o is GameObject g) || g.destroyed || g.objName != path[path.Length - 1] || !g.activeInHierarchy) continue;
        var t = g.tr;
        var ok = true;
        for (var i = path.Length - 2; i >= start && ok; i--) {
          t = t.parentT;
          ok = t is not null && t.go.objName == path[i];
        }
        if (ok && (!fromRoot || t.parentT is null)) return g;
      }
      return null;
    }
  }

  // Sends Awake/OnEnable/OnDisable as objects and behaviours become active or inactive.
  internal static class Lifecycle {
    // Brings every behaviour under root in line with its object's activeInHierarchy.
    internal static void refresh(GameObject root) {
      var all = new List<GameObject>();
      root.collect(all, true);
      foreach (var g in all) {
        foreach (var c in g.components.ToArray()) {
          if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
          if (g.activeInHierarchy) wake(mb);
          else sleep(mb, true);
        }
      }
    }

    // Awake once, then OnEnable if enabled; the object is active.
    internal static void wake(MonoBehaviour mb) {
      if (!mb.awoken) {
        mb.awoken = true;
        Messages.send(mb, "Awake");
      }
      if (mb.enabled && !mb.isLive && !mb.destroyed && mb.go.activeInHierarchy) {
        mb.isLive = true;
        Messages.send(mb, "OnEnable");
      }
    }

    // OnDisable if it had OnEnable; an object going inactive also stops the coroutines.
    internal static void sleep(MonoBehaviour mb, bool stopCoroutines) {
      if (mb.isLive) {
        mb.isLive = false;
        Messages.send(mb, "OnDisable");
      }
      if (stopCoroutines) Scheduler.stopAll(mb);
    }

    internal static void enabledChanged(MonoBehaviour mb) {
      if (mb.go is null || mb.destroyed || !mb.awoken || !mb.go.activeInHierarchy) return;
      if (mb.enabled) wake(mb);
      else sleep(mb, false);
    }
  }
}
