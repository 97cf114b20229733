// Stand-in for the Unity engine (UnityEngine): the parts of the engine that work by reflection, as
// Unity's do: messages found by name on a class (private and inherited ones too), the serializer's
// filling of a new object's fields, and Instantiate's copy of objects and hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  internal static class Messages {
    static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

    // The instance method of that name, parameterless or taking the argument's type, looked up from
    // the class towards its bases.
    internal static MethodInfo find(Type type, string name, Type argument = null) {
      if (cache.TryGetValue((type, name + argument), out var found)) return found;
      const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
      var parameters = argument == null ? Type.EmptyTypes : new[] { argument };
      for (var t = type; t != null && found == null; t = t.BaseType)
        found = t.GetMethod(name, flags, null, parameters, null);
      cache[(type, name + argument)] = found;
      return found;
    }

    // Calls the message if the class has it; an exception is logged, as Unity does, and the caller goes on.
    internal static void send(object target, string name, object argument = null) {
      var m = find(target.GetType(), name, argument?.GetType());
      if (m == null) return;
      try {
        m.Invoke(target, argument == null ? null : new[] { argument });
      } catch (TargetInvocationException e) {
        Debug.LogError(e.InnerException);
      }
    }
  }

  // Which fields Unity serializes, and what its serializer makes of them.
  internal static class Serial {
    const int maxDepth = 7;
    const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static readonly Func<object, object> memberwiseClone = (Func<object, object>)Delegate.CreateDelegate(
      typeof(Func<object, object>), typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));

    // A class of this stand-in (not one of the game's, even in a UnityEngine namespace).
    internal static bool isEngine(Type t) =>
      t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

    static bool isCore(Type t) =>
      t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
      t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);

    internal static bool isSerialized(FieldInfo f) =>
      !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
      (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

    static bool isList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    // A [Serializable] class or struct of the game's (or an engine one such as UnityEvent).
    static bool isCustom(Type t) =>
      !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !t.IsInterface && !t.IsAbstract &&
      !t.IsGenericType && !t.IsPointer && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
      t.IsDefined(typeof(SerializableAttribute), false) &&
      t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

    static bool isElement(Type t) =>
      t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
      (t.IsValueType && isEngine(t)) || isCustom(t);

    // A new object's fields, as after deserializing with no data: null strings become "", null arrays
    // and lists empty, null [Serializable] objects new ones; references to Objects stay null.
    internal static void fillDefaults(object target) => fill(target, 0);

    static void fill(object target, int depth) {
      for (var t = target.GetType(); t != null && t != typeof(object) && !isEngine(t); t = t.BaseType) {
        foreach (var f in t.GetFields(declared)) {
          if (!isSerialized(f)) continue;
          var v = f.GetValue(target);
          var filled = fillValue(v, f.FieldType, depth);
          if (!ReferenceEquals(v, filled) || f.FieldType.IsValueType && isCustom(f.FieldType)) f.SetValue(target, filled);
        }
      }
    }

    static object fillValue(object v, Type type, int depth) {
      if (type == typeof(string)) return v ?? "";
      if (type.IsArray) {
        var el = type.GetElementType();
        if (type.GetArrayRank() != 1 || !isElement(el)) return v;
        var a = (Array)v ?? Array.CreateInstance(el, 0);
        if (el == typeof(string) || isCustom(el))
          for (var i = 0; i < a.Length; i++) a.SetValue(fillValue(a.GetValue(i), el, depth + 1), i);
        return a;
      }
      if (isList(type)) {
        var el = type.GetGenericArguments()[0];
        if (!isElement(el)) return v;
        var l = (IList)v ?? (IList)Activator.CreateInstance(type);
        if (el == typeof(string) || isCustom(el))
          for (var i = 0; i < l.Count; i++) l[i] = fillValue(l[i], el, depth + 1);
        return l;
      }
      if (isCustom(type) && depth < maxDepth) {
        var o = v ?? create(type);
        fill(o, depth + 1);
        return o;
      }
      return v;
    }

    internal static object create(Type t) =>
      t.IsValueType || t.GetConstructor(declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(t, true)
        : RuntimeHelpers.GetUninitializedObject(t);

    internal static object clone(object o) => memberwiseClone(o);

    // Copies src's fields into dst, a new object of the same class: of the game's classes the
    // serialized fields, of the stand-in's all fields; the core classes copy their own state.
    // References to objects in map become their copies.
    internal static void copyFields(object src, object dst, Dictionary<Object, Object> map) {
      for (var t = src.GetType(); t != null && t != typeof(object) && !isCore(t); t = t.BaseType) {
        var engine = isEngine(t);
        foreach (var f in t.GetFields(declared))
          if (engine ? !f.IsLiteral : isSerialized(f)) f.SetValue(dst, copyValue(f.GetValue(src), map, 0));
      }
    }

    static object copyValue(object v, Dictionary<Object, Object> map, int depth) {
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
      var t = v.GetType();
      if (t.IsPrimitive || t.IsEnum || v is string) return v;
      if (v is Array a) {
        if (a.Rank != 1) return v;
        var r = Array.CreateInstance(t.GetElementType(), a.Length);
        for (var i = 0; i < a.Length; i++) r.SetValue(copyValue(a.GetValue(i), map, depth + 1), i);
        return r;
      }
      if (isList(t)) {
        var l = (IList)Activator.CreateInstance(t);
        foreach (var e in (IList)v) l.Add(copyValue(e, map, depth + 1));
        return l;
      }
      if (isCustom(t) && depth < maxDepth) {
        var r = memberwiseClone(v);
        for (var level = t; level != null && level != typeof(object); level = level.BaseType) {
          var engine = isEngine(level);
          foreach (var f in level.GetFields(declared))
            if (engine ? !f.IsLiteral : isSerialized(f)) f.SetValue(r, copyValue(f.GetValue(v), map, depth + 1));
        }
        return r;
      }
      return v;
    }
  }

  // Instantiate: a game object is copied with its children and components (each made by its
  // constructor, then given the original's serialized fields); references into the copied hierarchy
  // point at the copies. Awake/OnEnable follow once the whole copy is built.
  internal static class Cloner {
    internal static Object instantiate(Object original, Transform parent, bool stays, Vector3? position, Quaternion rotation) {
      if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
      var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      if (!(original is GameObject) && !(original is Component)) return cloneAsset(original, map);

      var src = original is GameObject g ? g : ((Component)original).go;
      var copy = cloneTree(src, map);
      copy.objName = src.objName + "(Clone)";
      foreach (var pair in map)
        if (pair.Key is Component c && !(c is Transform)) Serial.copyFields(pair.Key, pair.Value, map);

      var st = src.tr;
      var ct = copy.tr;
      if (position.HasValue) {
        ct.position = position.Value;
        ct.rotation = rotation;
      } else if (parent is null) {
        ct.position = st.position;
        ct.rotation = st.rotation;
      } else {
        ct.setParentRaw(parent);
        if (stays) {
          ct.position = st.position;
          ct.rotation = st.rotation;
          var ps = parent.lossyScale;
          var ws = st.lossyScale;
          ct.localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
        }
      }
      Lifecycle.refresh(copy);
      return map[original];
    }

    static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map) {
      var dst = new GameObject(src.objName, src.tr is RectTransform);
      dst.layer = src.layer;
      dst.tag = src.tag;
      dst.activeFlag = src.activeFlag;
      dst.hideFlags = src.hideFlags;
      dst.tr.copyFrom(src.tr);
      map[src] = dst;
      map[src.tr] = dst.tr;
      foreach (var c in src.components) {
        if (c is Transform) continue;
        var cc = (Component)Activator.CreateInstance(c.GetType(), true);
        cc.hideFlags = c.hideFlags;
        if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
        dst.attach(cc);
        map[c] = cc;
      }
      foreach (var child in src.tr.children) cloneTree(child.go, map).tr.setParentRaw(dst.tr);
      return dst;
    }

    // Any other object: a ScriptableObject is made anew and gets Awake/OnEnable; an engine asset
    // (material, texture...) is copied whole.
    static Object cloneAsset(Object original, Dictionary<Object, Object> map) {
      Object copy;
      if (original is ScriptableObject) {
        copy = (Object)Activator.CreateInstance(original.GetType(), true);
      } else {
        copy = (Object)Serial.clone(original);
        copy.register();
      }
      Serial.copyFields(original, copy, map);
      copy.objName = original.objName + "(Clone)";
      if (copy is ScriptableObject) {
        Messages.send(copy, "Awake");
        Messages.send(copy, "OnEnable");
      }
      return copy;
    }
  }
}
