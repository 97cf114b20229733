using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Turns the hinge's motor toward the target angle: the farther off, the faster, up to the
  /// motor's torque.
  /// </summary>
  public class JointMotorTarget : MonoBehaviour {
    public HingeJoint2D joint;
    public float targetAngle;
    /// <summary>Degrees per second of motor speed for each degree off the target.</summary>
    public float speedPerDegree = 10;

    void FixedUpdate() {
      if (!joint) return;
      var motor = joint.motor;
      motor.motorSpeed = (targetAngle - joint.jointAngle) * speedPerDegree;
      joint.motor = motor;
      joint.useMotor = true;
    }
  }
}
