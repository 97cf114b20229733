/*
 * Inspector-filled references to car and rocket colliders, rider particles and timeShiftFixer,
 * with no behaviour.
 */
using Assets.Code.Screens.PlayUI;
using UnityEngine;

namespace Assets.Code.Cars {
  public class DrasatorPhysicsBinding : MonoBehaviour {
    public Collider2D[] carColliders;
    public Collider2D[] rocketColliders;
    public DrasatorCarParticles drasatorParticles;
    public Rigidbody2D timeShiftFixer;
  }
}
