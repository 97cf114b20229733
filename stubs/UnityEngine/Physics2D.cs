// Stand-in for the Unity engine (UnityEngine): 2D physics as inert holders; nothing is simulated. A
// body's position and rotation are its transform's; velocity and angularVelocity keep what is set, and
// AddForce/AddTorque add to them as if the body's mass and inertia were 1 (an impulse at once, a force
// for one fixed step). Bodies touch nothing and raycasts hit nothing. A trigger or collision message
// reaches a component only when code sends it; Collision2D and ContactPoint2D can be made for that.
// Joints keep their settings; jointSpeed and jointAngle read 0, since nothing turns.
namespace UnityEngine {
  public enum ForceMode2D { Force = 0, Impulse = 1 }

  public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }

  public struct LayerMask {
    int mask;

    public int value {
      get => mask;
      set => mask = value;
    }

    public static implicit operator int(LayerMask mask) => mask.mask;
    public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
  }

  public sealed class Rigidbody2D : Component {
    float rot;

    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public bool freezeRotation { get; set; }
    public RigidbodyInterpolation2D interpolation { get; set; }

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }

    // Degrees, not wrapped to [0, 360) as long as the transform was not turned since it was set.
    public float rotation {
      get {
        var z = transform.eulerAngles.z;
        return Mathf.Abs(Mathf.Repeat(rot - z + 180f, 360f) - 180f) < 1e-3f ? rot : z;
      }
      set {
        rot = value;
        transform.rotation = Quaternion.Euler(0, 0, value);
      }
    }

    public void MovePosition(Vector2 position) => this.position = position;
    public void MoveRotation(float angle) => rotation = angle;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
      velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;

    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
      angularVelocity += mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime;

    public bool IsTouchingLayers(int layerMask = -1) => false;
  }

  public sealed class PhysicsMaterial2D : Object {
    public float friction { get; set; } = 0.4f;
    public float bounciness { get; set; }
  }

  public class Collider2D : Behaviour {
    public PhysicsMaterial2D sharedMaterial { get; set; }
    public bool isTrigger { get; set; }

    // The body on this object or the nearest one above it.
    public Rigidbody2D attachedRigidbody {
      get {
        for (var t = transform; t is not null; t = t.parentT) {
          var body = t.go.GetComponent<Rigidbody2D>();
          if (body is not null) return body;
        }
        return null;
      }
    }
  }

  public struct ContactPoint2D {
    // Stand-in only: a contact made by code or a test, to hand to OnCollisionEnter2D.
    public ContactPoint2D(Vector2 point, Vector2 normal) {
      this.point = point;
      this.normal = normal;
    }

    public Vector2 point { get; }
    public Vector2 normal { get; }
  }

  public class Collision2D {
    // Stand-in only: a collision with the other collider, made by code or a test to hand to
    // OnCollisionEnter2D; its game object and body are the collider's.
    public Collision2D(Collider2D collider, Vector2 relativeVelocity, params ContactPoint2D[] contacts) {
      this.collider = collider;
      this.relativeVelocity = relativeVelocity;
      this.contacts = contacts ?? new ContactPoint2D[0];
    }

    public Collider2D collider { get; }
    public GameObject gameObject => collider?.gameObject;
    public Rigidbody2D rigidbody => collider?.attachedRigidbody;
    public ContactPoint2D[] contacts { get; }
    public Vector2 relativeVelocity { get; }
  }

  public struct RaycastHit2D {
    public Collider2D collider { get; }
    public Vector2 point { get; }
    public Vector2 normal { get; }
    public float distance { get; }

    public static implicit operator bool(RaycastHit2D hit) => hit.collider is not null;
  }

  public static class Physics2D {
    static readonly Vector2 defaultGravity = new Vector2(0, -9.81f);

    public static Vector2 gravity { get; set; } = defaultGravity;

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;

    internal static void reset() => gravity = defaultGravity;
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  [RequireComponent(typeof(Rigidbody2D))]
  public class Joint2D : Behaviour {
    public Rigidbody2D connectedBody { get; set; }
  }

  public class AnchoredJoint2D : Joint2D {
    public Vector2 anchor { get; set; }
    public Vector2 connectedAnchor { get; set; }
    public bool autoConfigureConnectedAnchor { get; set; } = true;
  }

  public sealed class HingeJoint2D : AnchoredJoint2D {
    public JointMotor2D motor { get; set; }
    public bool useMotor { get; set; }
    public float jointSpeed => 0f;
    public float jointAngle => 0f;
  }
}
