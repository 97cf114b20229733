/*
 * Shows one atlas region as a mesh and makes that region of its texture fully opaque. It copies
 * the material's texture, sets alpha to 255 for each pixel inside the region's bounds and gives
 * the material the copy.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  public class SpineAtlasTest : MonoBehaviour {
    [SerializeField] AtlasAsset atlasAsset;
    [SerializeField, SpineAtlasRegion] string atlasRegion;

    MeshFilter mf;
    MeshRenderer mr;

    void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();
      AtlasRegion region = atlasAsset.GetAtlas().FindRegion(this.atlasRegion);
      
      Material material;
      mf.mesh = atlasAsset.GenerateMesh(this.atlasRegion, null, out material, 0.01f);
      mr.material = material;

      Texture2D texture = Texture2D.Instantiate((Texture2D)material.mainTexture);
      Color32[] pixels = texture.GetPixels32();
      // The u bounds are scaled by width and the v bounds by height, to the region's pixels.
      int u = (int)(region.u * texture.width);
      int v = (int)(region.v * texture.height);
      int u2 = (int)(region.u2 * texture.width);
      int v2 = (int)(region.v2 * texture.height);
      for (int i = u; i < u2; i++) {
        for (int j = v2; j < v; j++) {
          // Pixels are stored row by row, so with width 256, column 10 of row 3 is index 778.
          int k = i + j * texture.width;
          Color32 c = pixels[k];
          c.a = 255; // Make black areas look opaque
          pixels[k] = c;
        }
      }
      texture.SetPixels32(pixels);
      // Apply uploads the changed pixels, and mipmaps are rebuilt so the smaller levels reflect
      // the new alpha.
      texture.Apply(updateMipmaps: true);
      material.mainTexture = texture;
    }
  }
}
