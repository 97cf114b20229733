// Stand-in for the Spine runtime's Unity part (Spine.Unity, 3.x): the skeleton components and assets,
// holding what is set; nothing is drawn. A SkeletonRenderer has a skeleton from the start (on empty
// data, until code sets another). A SkeletonAnimation has its animation state from the start: setting
// AnimationName to a new name sets that animation on track 0 (with loop), whose Complete then fires on
// the next frame (see AnimationState); Awake starts the name it was made with (as on an instantiated
// copy); each Update it updates the state by Time.deltaTime * timeScale, applies it and raises
// UpdateLocal. An AtlasAsset has no atlas data: its atlas has no regions, and
// GenerateMesh gives a quad of 4 vertices (at the origin, with the region's uvs if the atlas had it)
// and the material of the region's page, if any. The inspector attributes only mark.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
  public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);

  public interface ISkeletonAnimation {
    event UpdateBonesDelegate UpdateLocal;
    Skeleton Skeleton { get; }
  }

  public class SkeletonDataAsset : ScriptableObject {
    [NonSerialized] SkeletonData skeletonData;
    [NonSerialized] AnimationStateData stateData;

    public AnimationStateData GetAnimationStateData() =>
      stateData ??= new AnimationStateData(skeletonData ??= new SkeletonData());
  }

  public class AtlasAsset : ScriptableObject {
    [NonSerialized] Atlas atlas;

    public Atlas GetAtlas() => atlas ??= new Atlas(new List<AtlasPage>(), new List<AtlasRegion>());

    public Mesh GenerateMesh(string name, Mesh mesh, out Material material, float scale = 0.01f) {
      var region = GetAtlas().FindRegion(name);
      material = region?.page?.rendererObject as Material;
      if (mesh == null) mesh = new Mesh();
      mesh.Clear();
      mesh.vertices = new Vector3[4];
      mesh.uv = region == null
        ? new Vector2[4]
        : new[] {
          new Vector2(region.u, region.v2), new Vector2(region.u, region.v), new Vector2(region.u2, region.v),
          new Vector2(region.u2, region.v2)
        };
      mesh.triangles = new[] { 0, 1, 2, 2, 3, 0 };
      return mesh;
    }
  }

  public class SkeletonRenderer : MonoBehaviour {
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] public Skeleton skeleton = new Skeleton(new SkeletonData());

    public Skeleton Skeleton => skeleton;

    // Would rebuild the mesh; there is none.
    public virtual void LateUpdate() { }
  }

  public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation {
    [NonSerialized] public AnimationState state;
    public float timeScale = 1;
    public bool loop;
    [SerializeField] string _animationName;

    public SkeletonAnimation() { state = new AnimationState(new AnimationStateData(skeleton.data)); }

    public event UpdateBonesDelegate UpdateLocal;

    void Awake() {
      if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
    }

    public string AnimationName {
      get => _animationName;
      set {
        if (_animationName == value) return;
        _animationName = value;
        if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
        else state.SetAnimation(0, value, loop);
      }
    }

    public virtual void Update() {
      state.Update(Time.deltaTime * timeScale);
      state.Apply(skeleton);
      UpdateLocal?.Invoke(this);
    }
  }

  public static class SkeletonExtensions {
    public static Color GetColor(this Skeleton s) => new Color(s.R, s.G, s.B, s.A);

    public static void SetColor(this Skeleton skeleton, Color color) {
      skeleton.R = color.r;
      skeleton.G = color.g;
      skeleton.B = color.b;
      skeleton.A = color.a;
    }

    public static void SetColor(this Slot slot, Color color) {
      slot.R = color.r;
      slot.G = color.g;
      slot.B = color.b;
      slot.A = color.a;
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SpineAnimation : Attribute {
    public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true) { }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SpineSlot : Attribute {
    public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true) { }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SpineAtlasRegion : Attribute {
    public SpineAtlasRegion(string atlasAssetField = "") { }
  }
}
