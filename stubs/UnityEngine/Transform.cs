// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, the hierarchy (parent,
// children in sibling order, Find) and the spatial values. World position, rotation and scale are
// composed from the local ones along the parent chain (translation, rotation, scale) as in Unity.
// A RectTransform keeps anchors, sizeDelta and anchoredPosition; its rect derives from them and the
// parent's rect. When setting sizeDelta or an anchor changes the size of its rect or of rects under
// it, the live behaviours on those objects get OnRectTransformDimensionsChange. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public enum Space { World = 0, Self = 1 }

  public class Transform : Component, IEnumerable {
    // Transforms without a parent, in sibling order.
    internal static readonly List<Transform> roots = new List<Transform>();

    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 localPos;
    internal Quaternion localRot = Quaternion.identity;
    internal Vector3 localScl = Vector3.one;

    internal Transform() { }

    internal List<Transform> siblings => parentT is null ? roots : parentT.children;

    internal virtual Vector3 getLocalPosition() => localPos;
    internal virtual void setLocalPosition(Vector3 value) { localPos = value; }

    internal virtual void copyFrom(Transform other) {
      localPos = other.localPos;
      localRot = other.localRot;
      localScl = other.localScl;
    }

    public Transform parent {
      get => parentT;
      set => SetParent(value, true);
    }

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays) {
      if (ReferenceEquals(parent, parentT)) return;
      for (var a = parent; a is not null; a = a.parentT) {
        if (ReferenceEquals(a, this)) {
          Debug.LogError($"Cannot make '{name}' a child of its own descendant '{parent.name}'.");
          return;
        }
      }
      var wasActive = go.activeInHierarchy;
      var worldPos = position;
      var worldRot = rotation;
      var worldScale = lossyScale;
      setParentRaw(parent);
      if (worldPositionStays) {
        position = worldPos;
        rotation = worldRot;
        localScl = divide(worldScale, parent is null ? Vector3.one : parent.lossyScale);
      }
      if (wasActive != go.activeInHierarchy) Lifecycle.refresh(go);
    }

    internal void setParentRaw(Transform parent) {
      // An object taken out from under a parent stays in its root's scene.
      if (parent is null && parentT is not null) go.scene = go.sceneOf();
      detach();
      parentT = parent;
      siblings.Add(this);
    }

    internal void detach() {
      siblings.Remove(this);
      parentT = null;
    }


    // A child by name, or a descendant by a path of names ("Panel/Button"); inactive ones too.
    public Transform Find(string name) {
      var t = this;
      foreach (var part in name.Split('/')) {
        t = t.children.Find(c => c.go.objName == part);
        if (t is null) return null;
      }
      return t;
    }

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public int GetSiblingIndex() => siblings.IndexOf(this);

    public void SetSiblingIndex(int index) {
      var list = siblings;
      list.Remove(this);
      list.Insert(Mathf.Clamp(index, 0, list.Count), this);
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public Vector3 localPosition {
      get => getLocalPosition();
      set => setLocalPosition(value);
    }

    public Quaternion localRotation {
      get => localRot;
      set => localRot = value;
    }

    public Vector3 localScale {
      get => localScl;
      set => localScl = value;
    }

    public Vector3 position {
      get => parentT is null ? getLocalPosition() : parentT.transformPoint(getLocalPosition());
      set => setLocalPosition(parentT is null ? value : parentT.inverseTransformPoint(value));
    }

    public Quaternion rotation {
      get => parentT is null ? localRot : parentT.rotation * localRot;
      set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }

    public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

    public Vector3 eulerAngles {
      get => rotation.eulerAngles;
      set => rotation = Quaternion.Euler(value);
    }

    public Vector3 localEulerAngles {
      get => localRot.eulerAngles;
      set => localRot = Quaternion.Euler(value);
    }

    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 up => rotation * new Vector3(0, 1, 0);

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    public void Rotate(Vector3 axis, float angle) {
      localRot = localRot * Quaternion.AngleAxis(angle, axis);
    }

    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
      var euler = Quaternion.Euler(xAngle, yAngle, zAngle);
      if (relativeTo == Space.Self) localRot = localRot * euler;
      else rotation = euler * rotation;
    }

    // A point in this transform's space, in world space.
    internal Vector3 transformPoint(Vector3 p) {
      var inParent = getLocalPosition() + localRot * Vector3.Scale(localScl, p);
      return parentT is null ? inParent : parentT.transformPoint(inParent);
    }

    internal Vector3 inverseTransformPoint(Vector3 world) {
      var inParent = parentT is null ? world : parentT.inverseTransformPoint(world);
      return divide(Quaternion.Inverse(localRot) * (inParent - getLocalPosition()), localScl);
    }

    static Vector3 divide(Vector3 a, Vector3 b) =>
      new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
  }

  public sealed class RectTransform : Transform {
    static readonly Vector2 half = new Vector2(0.5f, 0.5f);

    Vector2 anchoredPos;
    Vector2 aMin = half, aMax = half, size = new Vector2(100, 100);
    internal Vector2 pivot = half;

    internal RectTransform() { }

    public Vector2 anchorMin {
      get => aMin;
      set => resize(() => aMin = value);
    }

    public Vector2 anchorMax {
      get => aMax;
      set => resize(() => aMax = value);
    }

    public Vector2 sizeDelta {
      get => size;
      set => resize(() => size = value);
    }

    // Makes the change, then tells the behaviours on each rect whose size it changed.
    void resize(System.Action change) {
      var before = new List<(RectTransform rt, Vector2 size)>();
      collectSizes(before);
      change();
      foreach (var (rt, old) in before) {
        if (rt.rect.size == old || rt.go is null) continue;
        foreach (var c in rt.go.components.ToArray())
          if (c is MonoBehaviour mb && mb.isLive && !mb.destroyed) Messages.send(mb, "OnRectTransformDimensionsChange");
      }
    }

    void collectSizes(List<(RectTransform, Vector2)> into) {
      into.Add((this, rect.size));
      foreach (var child in children)
        if (child is RectTransform r) r.collectSizes(into);
    }

    public Vector2 anchoredPosition {
      get => anchoredPos;
      set => anchoredPos = value;
    }

    // The size is the parent's size between the anchors plus sizeDelta; the pivot is at (0, 0).
    public Rect rect {
      get {
        var p = parentRect.size;
        var w = p.x * (aMax.x - aMin.x) + size.x;
        var h = p.y * (aMax.y - aMin.y) + size.y;
        return new Rect(-pivot.x * w, -pivot.y * h, w, h);
      }
    }

    Rect parentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

    // Where the anchors put the pivot, in the parent's space: anchoredPosition is measured from there.
    Vector2 anchorReference {
      get {
        var p = parentRect;
        return new Vector2(
          p.x + p.width * (aMin.x + (aMax.x - aMin.x) * pivot.x),
          p.y + p.height * (aMin.y + (aMax.y - aMin.y) * pivot.y));
      }
    }

    internal override Vector3 getLocalPosition() {
      var p = anchoredPos + anchorReference;
      return new Vector3(p.x, p.y, localPos.z);
    }

    internal override void setLocalPosition(Vector3 value) {
      anchoredPos = (Vector2)value - anchorReference;
      localPos = new Vector3(0, 0, value.z);
    }

    internal override void copyFrom(Transform other) {
      base.copyFrom(other);
      if (other is RectTransform r) {
        anchoredPos = r.anchoredPos;
        aMin = r.aMin;
        aMax = r.aMax;
        size = r.size;
        pivot = r.pivot;
      } else {
        setLocalPosition(other.localPos);
      }
    }
  }
}
