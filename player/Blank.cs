// The player's one reflective helper. A scene or prefab made in code sets only what its jobs need;
// every other reference that the game's components serialize is left as an editor leaves a blank
// one filled in: an object of the field's type named after the field (a child object with that
// component, a blank asset), with the same done in turn for what the new object references.
// A list of art left empty (a sound's clips) gets one blank piece. Fields named like prefabs ("...Prefab") get their object under the inactive prefab holder, so they
// are not woken or shown, as a prefab asset is not. Serialized fields that are not public are set
// by name, as an asset's data sets them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player {
  static class Blank {
    const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const int maxDepth = 6;

    /// <summary>The inactive holder of the prefabs, one a scene.</summary>
    public static Transform prefabs;

    /// <summary>
    /// A new object under parent (a root when null) with the component: setup sets what the scene
    /// gives it, then its blanks are filled.
    /// </summary>
    public static T make<T>(string name, Transform parent, Action<T> setup = null) where T : Component {
      var c = (T)child(name, parent).AddComponent(typeof(T));
      setup?.Invoke(c);
      fill(c, c.transform, 1);
      return c;
    }

    /// <summary>A prefab: made under the inactive holder.</summary>
    public static T prefab<T>(string name, Action<T> setup = null) where T : Component => make(name, prefabs, setup);

    /// <summary>As make, for a component type known by name only (one the game keeps internal).</summary>
    public static Component make(Type type, string name, Transform parent, int depth = 0) {
      var c = child(name, parent).AddComponent(type);
      fill(c, c.transform, depth + 1);
      return c;
    }

    /// <summary>Fills the null references of target, an object of the game's or a [Serializable] value.</summary>
    public static void fill(object target, Transform parent, int depth = 0) {
      if (depth > maxDepth) return;
      for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType) {
        foreach (var f in t.GetFields(declared)) {
          if (!Serial.isSerialized(f)) continue;
          var v = f.GetValue(target);
          var element = f.FieldType.GetElementType();
          if (typeof(Object).IsAssignableFrom(f.FieldType)) {
            if ((Object)v == null) f.SetValue(target, blank(f.FieldType, f.Name, parent, depth));
          } else if (element != null && isAsset(element) && ((Array)v)?.Length == 0) {
            var one = Array.CreateInstance(element, 1);
            one.SetValue(blank(element, f.Name, parent, depth), 0);
            f.SetValue(target, one);
          } else if (v != null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute)) &&
                     f.FieldType.Assembly != typeof(object).Assembly) {
            fill(v, parent, depth + 1);
          }
        }
      }
    }

    // Art such as an audio clip or a sprite, not an object of the scene.
    static bool isAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) &&
      t != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(t);

    // A material is made from a blank shader; an abstract type, or another asset made only from others, stays null.
    static Object blank(Type type, string name, Transform parent, int depth) {
      if (type.IsAbstract) return null;
      var under = name.EndsWith("Prefab") ? prefabs : parent;
      if (type == typeof(GameObject)) return child(name, under);
      if (type == typeof(Transform) || type == typeof(RectTransform)) return child(name, under).transform;
      if (typeof(Component).IsAssignableFrom(type)) return make(type, name, under, depth);
      if (type == typeof(Material)) return new Material(Shader.Find(name));
      if (type.GetConstructor(declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) == null) return null;
      var asset = typeof(ScriptableObject).IsAssignableFrom(type)
        ? ScriptableObject.CreateInstance(type)
        : (Object)Activator.CreateInstance(type, true);
      asset.name = name;
      if (asset is ScriptableObject) fill(asset, under, depth + 1);
      return asset;
    }

    static GameObject child(string name, Transform parent) {
      var go = new GameObject(name, typeof(RectTransform));
      if (parent) go.transform.SetParent(parent, false);
      return go;
    }

    /// <summary>
    /// Sets a serialized field by name ("texts.loaded": a field of a value it holds), as the asset's
    /// data does.
    /// </summary>
    public static T set<T>(T target, string path, object value) where T : class {
      setIn(target, path, value);
      return target;
    }

    static void setIn(object target, string path, object value) {
      var dot = path.IndexOf('.');
      var name = dot < 0 ? path : path.Substring(0, dot);
      FieldInfo f = null;
      for (var t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(name, declared);
      if (f == null) throw new ArgumentException($"{target.GetType().Name} has no field {name}");
      if (dot < 0) {
        f.SetValue(target, value);
        return;
      }
      var inner = f.GetValue(target);
      setIn(inner, path.Substring(dot + 1), value);
      f.SetValue(target, inner);
    }
  }
}
