using UnityEngine;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine.SceneManagement;

// ReSharper disable once CheckNamespace
namespace Assets.Code {
  [AdvancedInspector.AdvancedInspector(true)]
  public class Level : MonoBehaviour {
    [CanBeNull] public WorldBindingLevelPart worldBindingLp;

    // Hack: AI can't show properties if a field with same name already exists, so we're
    // creating a property whose backing field is a field with different name.
    [AdvancedInspector.Inspect("useFinishDelayProp")]
    public float finishDelaySeconds = .5f;
    public float bottomLineZ = 0f;
    public bool useFinishDelay = false;
    /// <summary>
    /// This getter only lets the inspector attribute above show useFinishDelay.
    /// </summary>
    bool useFinishDelayProp => useFinishDelay;
    public bool isTestMode { get; private set; }
    public static event Act<Level> onLevelStart;

    void Start() {
      var scene = SceneManager.GetActiveScene();
      // Covers every path terrain in the active scene, including inactive ones.
      foreach (var terrain in scene.findObjectsOfTypeAll<Ferr2DT_PathTerrain>()) {
        // Idiotic but required.
        if (terrain.gameObject.layer == SRLayers.Default)
          terrain.gameObject.layer = SRLayers.Terrain;

        // Only terrains that create colliders get their rotation corrected; the layer fix above
        // still applies to all of them.
        if (!terrain.createCollider) continue;
        var rot = terrain.transform.localRotation.eulerAngles;
        // Clears x/y tilt and keeps only the z rotation, so colliders stay in the 2D plane.
        if (rot.x != 0 || rot.y != 0) {
          if (Log.isInfo)
            Log.info($"Bad terrain rotation: {terrain.name}, x={rot.x} y={rot.y}");
          terrain.transform.localRotation =
            Quaternion.Euler(new Vector3(0, 0, rot.z));
        }
      }

      // Fires after terrain fixes so handlers see corrected layers and rotations.
      onLevelStart?.Invoke(this);
    }
  }
}
