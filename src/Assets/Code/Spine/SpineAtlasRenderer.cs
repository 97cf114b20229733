/*
 * Draws a single region of a Spine atlas as a mesh on this object, coloured with two colours and
 * optionally given a material built from a prototype. Awake adds the mesh components and builds
 * once, and every setter stores its value and rebuilds the mesh and material.
 */
using Spine.Unity;
using UnityEngine;

// Renders any image from spine atlas
namespace Assets.Code.Spine {
  public class SpineAtlasRenderer : MonoBehaviour {
    [SerializeField] AtlasAsset atlasAsset;
    [SerializeField, SpineAtlasRegion] string atlasRegion;
    [SerializeField] Color color1;
    [SerializeField] Color color2;

    MeshFilter mf;
    MeshRenderer mr;
    /// <summary>
    /// Not serialized, so it is null at Awake and the atlas material is used unchanged until
    /// setMaterialPrototype is called.
    /// </summary>
    Material materialPrototype;

    void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();
      refresh();
    }

    void refresh() {
      Material material;
      mf.mesh = atlasAsset.GenerateMesh(atlasRegion, mf.mesh, out material, 0.01f);
      SpineHelpers.setMesh2Colors(mf.mesh, color1, color2);
      if (material != null && materialPrototype != null) {
        material = SpineAttachmentMaterial.convertMaterial(material, materialPrototype);
      }
      mr.material = material;
    }

    public void set2Colors(Color color1, Color color2) {
      this.color1 = color1;
      this.color2 = color2;
      refresh();
    }

    public void setAtlasRegion(string atlasRegion) {
      this.atlasRegion = atlasRegion;
      refresh();
    }

    public void setMaterialPrototype(Material materialPrototype) {
      this.materialPrototype = materialPrototype;
      refresh();
    }
  }
}
