/*
 * Keeps two terrain pieces of length size leapfrogging along x around the main camera. Whichever
 * piece falls behind is rebuilt as a fresh segment ahead, or the reverse happens when the camera
 * moves back. terrain1 is always the rear piece and terrain2 the front, and lastGenerated marks
 * the end of the front one.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public class HillTerrain : MonoBehaviour {
    public float size = 100;
    public float spacing = 10;

    public HillGeneratorBase generator;

    public Ferr2DT_PathTerrain terrain1;
    public Ferr2DT_PathTerrain terrain2;

    float lastGenerated;

    public void Start() {
      generateTerrain(terrain1, 0);
      generateTerrain(terrain2, size);
      lastGenerated = size * 2;
    }

    void generateTerrain(Ferr2DT_PathTerrain terrain, float offset) {
      generator.generateSegment(terrain.Path.pathVerts, offset, offset+size, spacing);
      terrain.Build(false);
    }

    public void FixedUpdate() {
      var camera = Camera.main;
      if (camera == null) return;

      // generate new terrain at the end of the track when player goes far enough
      var x = camera.transform.position.x;
      // With size 100 and lastGenerated 200, passing x 150 rebuilds terrain1 over 200–300 and sets
      // lastGenerated to 300. The backward threshold then sits at about 133, leaving a gap so the
      // pieces do not flip back and forth.
      if (x > lastGenerated - (size/2)) {
        generateTerrain(terrain1, lastGenerated);
        lastGenerated += size;
        swapTerrains();
      // and 'backwards' version of this at the beginning
      } else if(x < lastGenerated - (size*1.6666666f)) {
        lastGenerated -= size;
        // Reuses the front piece to cover the span before the rear one: as lastGenerated drops
        // from 300 to 200, it rebuilds over 0–100.
        generateTerrain(terrain2, lastGenerated - size*2);
        swapTerrains();
      }
    }

    void swapTerrains() {
      var tmp = terrain1;
      terrain1 = terrain2;
      terrain2 = tmp;
    }
  }
}
