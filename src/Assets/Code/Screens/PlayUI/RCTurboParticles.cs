/*
 * Turns emission on or off for a group of particle systems together. Awake caches each system's
 * emission module and starts them all switched off.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class RCTurboParticles : MonoBehaviour, IMB_Awake {
    [SerializeField] ParticleSystem[] particles;

    ParticleSystem.EmissionModule[] emissions;

    public void Awake() {
      emissions = particles.map((p) => p.emission);
      setEmission(false);
    }

    public void setEmission(bool enabled) {
      for (var i = 0; i < emissions.Length; i++) {
        // Writing through the cached EmissionModule struct still changes its particle system.
        emissions[i].enabled = enabled;
      }
    }
  }
}
