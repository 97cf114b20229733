// Stand-in for the Unity engine (UnityEngine): Object, the base of what the engine owns. Every object
// has a unique instance id and is kept among the live objects until destroyed. Destroy takes effect at
// the end of the frame (or t seconds later) with OnDisable/OnDestroy; a destroyed object then equals
// null and is false as a bool ("fake null"), as in Unity. Instantiate clones as Unity's serializer does.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum HideFlags { None = 0, HideAndDontSave = 61 }

  public class Object {
    static int lastId;
    // Live objects by instance id, so that searches go in creation order.
    internal static readonly SortedDictionary<int, Object> live = new SortedDictionary<int, Object>();
    // Destroy requests: the object and the scaled time from which it goes.
    internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();

    int id;
    internal string objName = "";
    internal bool dying, destroyed;

    public HideFlags hideFlags { get; set; }

    public Object() { register(); }

    // Also used on a memberwise copy, which must become an object of its own.
    internal void register() {
      id = ++lastId;
      dying = destroyed = false;
      live[id] = this;
    }

    internal void kill() {
      destroyed = true;
      live.Remove(id);
    }

    public string name {
      get => this is Component c && c.go is not null ? c.go.objName : objName;
      set {
        if (this is Component c && c.go is not null) c.go.objName = value;
        else objName = value;
      }
    }

    public int GetInstanceID() => id;

    public static bool operator ==(Object x, Object y) {
      if (x is null) return y is null || y.destroyed;
      if (y is null) return x.destroyed;
      return ReferenceEquals(x, y);
    }

    public static bool operator !=(Object x, Object y) => !(x == y);

    public static implicit operator bool(Object exists) => exists is not null && !exists.destroyed;

    public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

    public override int GetHashCode() => id;

    public override string ToString() => $"{name} ({GetType().FullName})";

    public static T Instantiate<T>(T original) where T : Object =>
      (T)Cloner.instantiate(original, null, false, null, default);

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      (T)Cloner.instantiate(original, parent, worldPositionStays, null, default);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T)Cloner.instantiate(original, null, false, position, rotation);

    public static void Destroy(Object obj) => Destroy(obj, 0f);

    public static void Destroy(Object obj, float t) {
      if (obj is null || obj.destroyed) return;
      pendingDestroy.Add((obj, Time.nowD + Math.Max(t, 0f)));
    }


    // Takes a root object (or that of a component) out of its scene, so that no scene change or unload
    // destroys it; as in Unity, an object under a parent is refused with a warning.
    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.go;
      if (go is null) return;
      if (go.tr.parentT is not null) {
        Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        return;
      }
      go.scene = SceneManagement.SceneManager.dontDestroy;
    }

    public static T FindObjectOfType<T>() where T : Object {
      foreach (var o in live.Values) if (o is T t && isFindable(o)) return t;
      return null;
    }

    public static T[] FindObjectsOfType<T>() where T : Object {
      var found = new List<T>();
      foreach (var o in live.Values) if (o is T t && isFindable(o)) found.Add(t);
      return found.ToArray();
    }

    // Unity finds no inactive objects and no component without a game object.
    static bool isFindable(Object o) => o switch {
      GameObject go => go.activeInHierarchy,
      Component c => c.go is not null && c.go.activeInHierarchy,
      _ => true
    };

    // End of frame: destroys what is due. Destroying may ask for more; what is due then goes too.
    internal static void processDestroys() {
      for (var round = 0; round < 100 && pendingDestroy.Count > 0; round++) {
        var due = pendingDestroy.FindAll(p => p.at <= Time.nowD);
        if (due.Count == 0) return;
        pendingDestroy.RemoveAll(p => p.at <= Time.nowD);
        foreach (var p in due) destroyNow(p.obj);
      }
    }

    internal static void destroyNow(Object obj) {
      if (obj is null || obj.destroyed || obj.dying) return;
      switch (obj) {
        case GameObject go: destroyTree(go); break;
        case Transform t:
          Debug.LogError($"Can't destroy Transform component of '{t.name}'. Destroy the game object instead.");
          break;
        case Component c: destroyComponent(c); break;
        default:
          obj.dying = true;
          if (obj is ScriptableObject) {
            Messages.send(obj, "OnDisable");
            Messages.send(obj, "OnDestroy");
          }
          obj.kill();
          break;
      }
    }

    static void destroyTree(GameObject root) {
      var all = new List<GameObject>();
      root.collect(all, true);
      foreach (var g in all) {
        g.dying = true;
        foreach (var c in g.components) c.dying = true;
      }
      foreach (var g in all)
        foreach (var c in g.components.ToArray())
          if (c is MonoBehaviour mb) Lifecycle.sleep(mb, true);
      foreach (var g in all)
        foreach (var c in g.components.ToArray())
          if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.send(mb, "OnDestroy");
      root.tr.detach();
      foreach (var g in all) {
        foreach (var c in g.components) {
          if (c is MonoBehaviour mb) {
            Scheduler.stopAll(mb);
            MonoBehaviour.all.Remove(mb.GetInstanceID());
          }
          c.kill();
        }
        g.kill();
      }
    }

    static void destroyComponent(Component c) {
      c.dying = true;
      if (c is MonoBehaviour mb) {
        Lifecycle.sleep(mb, true);
        if (mb.awoken) Messages.send(mb, "OnDestroy");
        MonoBehaviour.all.Remove(mb.GetInstanceID());
      }
      c.go?.components.Remove(c);
      c.kill();
    }
  }
}
