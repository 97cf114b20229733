using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A star of the level finished screen; a star earned now appears with a burst of particles.</summary>
  public class StarWithParticlesBinding : SmallStarBinding {
    [SerializeField] ParticleSystem particles;

    public void animate() {
      setActive(true);
      particles.Play();
    }
  }
}
