/*
 * Holds inspector-assigned particle systems, grouped as rocket, boost, jump and break, plus one
 * rocket tween animation.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class DrasatorCarParticles : MonoBehaviour {
    public ParticleSystem[] rocketParticles;
    public ParticleSystem[] boostParticles;
    public ParticleSystem[] jumpParticles;
    public ParticleSystem[] breakParticles;
    public DOTweenAnimation rocketAnim;
  }
}
