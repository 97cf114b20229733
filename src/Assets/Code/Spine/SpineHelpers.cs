/*
 * Packs two colours into a mesh's vertex data: every vertex colour holds color1's RGB with
 * color2's red as alpha, and uv2 holds color2's green and blue; color1's alpha is dropped.
 */
using UnityEngine;

namespace Assets.Code.Spine {
  class SpineHelpers {
    public static void setMesh2Colors(Mesh mesh, Color color1, Color color2) {
      var uvColor1 = new Color(color1.r, color1.g, color1.b, color2.r);
      var uvColor2 = new Vector2(color2.g, color2.b);
      var vertexCount = mesh.vertexCount;
      var colors = new Color[vertexCount];
      var uv2s = new Vector2[vertexCount];
      for (var i = 0; i < vertexCount; i++) {
        colors[i] = uvColor1;
        uv2s[i] = uvColor2;
      }
      mesh.colors = colors;
      mesh.uv2 = uv2s;
    }
  }
}
