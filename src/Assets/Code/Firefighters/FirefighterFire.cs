using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code.Firefighters {
  /// <summary>
  /// A fire of the level (tagged "fire"), put out by spraying it with a water cannon for health
  /// seconds. Once out, it plays its sound, stops its flames and turns its colliders off, so the
  /// cannons let it go as a target.
  /// </summary>
  public class FirefighterFire : MonoBehaviour {
    /// <summary>Seconds of spraying the fire takes.</summary>
    public float health = 2;
    /// <summary>Played when the fire goes out; the level's default when empty.</summary>
    public SoundInfo extinguishedSound;

    bool extinguished;

    /// <summary>Sprays the fire for that many seconds; nothing once it is out.</summary>
    public void takeDamage(float amount) {
      if (extinguished) return;
      health -= amount;
      if (health > 0) return;

      extinguished = true;
      if (extinguishedSound) extinguishedSound.play();
      foreach (var particles in GetComponentsInChildren<ParticleSystem>()) {
        var emission = particles.emission;
        emission.enabled = false;
      }
      foreach (var col in GetComponentsInChildren<Collider2D>()) col.enabled = false;
    }
  }
}
