/*
 * Drives a rigidbody each physics step at a constant velocity and angular speed through
 * MovePosition and MoveRotation.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Rigidbody2D))]
  public class Body2DMove : MonoBehaviour
  {
    [SerializeField]
    private Vector2 movement = Vector2.right;
    [SerializeField]
    private float rotationSpeed = 0f;
    private Rigidbody2D body;

    internal void Start() {
      body = GetComponent<Rigidbody2D>();
    }
    
    internal void FixedUpdate() {
      if (movement.x != 0f || movement.y != 0f) {
        // Movement is in units per second: (2, 0) with a 0.02 s step moves 0.04 per step, and a
        // zero vector skips the call.
        body.MovePosition(body.position + movement * Time.fixedDeltaTime);
      }
      if (rotationSpeed != 0f) {
        body.MoveRotation(body.rotation + rotationSpeed * Time.fixedDeltaTime);
      }
    }
  }
}
