using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A body of water, or of mud by its tag, that the floating parts of a car
  /// (<see cref="WaterFloatSimple"/>) sink into, with the splash shown where something falls in.
  /// The splash is the level part's particle for this object's tag when it has one, and else the
  /// game's default splash with its puff of smoke.
  /// </summary>
  public class WaterSplash : MonoBehaviour {
    /// <summary>How long a spawned splash lives before it is destroyed.</summary>
    const float SPLASH_LIFETIME_SECONDS = 3;

    static GameObject defaultSplash, defaultSmoke;
    static List<WorldBindingLevelPart.SplashParticleData> worldSplashes =
      new List<WorldBindingLevelPart.SplashParticleData>();

    /// <summary>
    /// The game's default splash and smoke, set once at start; either may be missing.
    /// </summary>
    public static void init(GameObject splash, GameObject smoke) {
      defaultSplash = splash;
      defaultSmoke = smoke;
    }

    /// <summary>
    /// The splashes of the level part being played, by tag. They replace the previous level's, and
    /// a null list leaves only the defaults.
    /// </summary>
    public static void initWorld(List<WorldBindingLevelPart.SplashParticleData> splashParticles) {
      worldSplashes = splashParticles ?? new List<WorldBindingLevelPart.SplashParticleData>();
    }

    /// <summary>
    /// Shows the splash at the position. The first level part entry for this object's tag wins;
    /// entries without a particle are skipped.
    /// </summary>
    public void splash(Vector3 position) {
      foreach (var data in worldSplashes) {
        if (data == null || !data.particle || string.IsNullOrEmpty(data.tag) || !CompareTag(data.tag))
          continue;
        var particle = spawn(data.particle, position);
        // The multiplier scales the emitted count, e.g. 2 doubles the rate of every system.
        foreach (var system in particle.GetComponentsInChildren<ParticleSystem>(true)) {
          var emission = system.emission;
          emission.rate = new ParticleSystem.MinMaxCurve(emission.rate.constant * data.emitCountMultiplier);
        }
        return;
      }

      if (defaultSplash) spawn(defaultSplash, position);
      if (defaultSmoke) spawn(defaultSmoke, position);
    }

    static GameObject spawn(GameObject effect, Vector3 position) {
      var go = Instantiate(effect, position, Quaternion.identity);
      // The defaults are objects of the main scene, which may be kept inactive as templates.
      go.SetActive(true);
      Destroy(go, SPLASH_LIFETIME_SECONDS);
      return go;
    }
  }
}
