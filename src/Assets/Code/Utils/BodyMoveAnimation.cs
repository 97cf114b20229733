/*
 * Shifts a rigidbody by a constant velocity each physics step by writing its position directly.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Rigidbody2D))]
  public class BodyMoveAnimation : MonoBehaviour
  {
    [SerializeField]
    private Vector2 movement = Vector2.right;
    private Rigidbody2D body;
    
    internal void Start()
    {
      body = GetComponent<Rigidbody2D>();
    }
    
    internal void FixedUpdate()
    {
      // Unlike MovePosition, assigning position teleports the body, and this runs even when
      // movement is zero.
      body.position += movement * Time.fixedDeltaTime;
    }
  }
}
