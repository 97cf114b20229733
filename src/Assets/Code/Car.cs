using System;
using System.Linq;
using Assets.Code.Screens.PlayUI;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  /// <summary>
  /// The standard car (Drasator's): hinge motors turn the wheels, the body is pushed on while it
  /// drives forward, and tilt turns it. The car is lost once it has neither touched the ground with
  /// a wheel nor moved for a while, e.g. stuck on its roof.
  /// </summary>
  public class Car : BaseCar {
    /// <summary>
    /// Motor speed of the wheels in degrees a second, before boost. Positive drives forward, to the
    /// right.
    /// </summary>
    public float wheelSpeed = 1500;
    /// <summary>The most torque the wheel motors use to reach their speed.</summary>
    public float wheelForce = 50;
    /// <summary>Force to the right on the body while driving forward, with the boost.</summary>
    public float forceRight;
    /// <summary>
    /// Torque turning the nose down while driving forward, so the car does not rear up and flip
    /// over backwards.
    /// </summary>
    public float rotationForce;
    /// <summary>Force on the body in its own axes while driving forward: x ahead, y up.</summary>
    public Vector2 relativeForce;
    [SerializeField] float cantMoveDelaySeconds = 4f;
    [SerializeField] float movingVelocityThreshold = 1f;

    /// <summary>Time a wheel last touched something that is not part of the car.</summary>
    [NonSerialized] public float lastWheelCollision;
    /// <summary>Time the car last moved at movingVelocityThreshold or faster.</summary>
    [NonSerialized] public float lastMoveTime;

    HingeJoint2D[] wheelJoints = new HingeJoint2D[0];

    /// <summary>Cars that make their own sounds turn off the engine sound of their sprites.</summary>
    public virtual bool disableCarAudio => false;

    /// <summary>The Drasator effects of the car's sprites, if they have them.</summary>
    public Option<DrasatorCarParticles> drasatorParticles =>
      carSprites && carSprites.drasatorParticles
        ? F.some(carSprites.drasatorParticles)
        : F.none<DrasatorCarParticles>();

    public override void addSprites(CarSprites carSpritesPrefab, AudioMixerGroup carAudioGroup) {
      base.addSprites(carSpritesPrefab, carAudioGroup);
      // The engine loop the sprites' audio started is stopped and the audio component stays off;
      // it stays in place, since the race pauses and resumes it.
      if (disableCarAudio && carSprites.customAudio) {
        foreach (var source in carSprites.customAudio.GetComponents<AudioSource>()) source.Stop();
        carSprites.customAudio.enabled = false;
      }
    }

    public override void init(bool realPlayer = false) {
      base.init(realPlayer);
      // The motors of the joints that hold a wheel, whichever side of the joint the wheel is on.
      wheelJoints = GetComponentsInChildren<HingeJoint2D>(true)
        .Where(joint => isWheel(joint.GetComponent<Rigidbody2D>()) || isWheel(joint.connectedBody))
        .ToArray();
      // Counted from the start, so the car is not lost before it had its first chance to move.
      lastWheelCollision = Time.time;
      lastMoveTime = Time.time;
    }

    public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
      var velocity = body.velocity;
      // Only travel to the right is capped. Above calculatedMaxSpeed the throttle is dropped, not
      // reversed.
      if (velocity.x > 0 && velocity.magnitude > calculatedMaxSpeed) accelerate = false;

      // Forward wins when both are pressed. With neither, the motors let go and the wheels roll
      // freely.
      var driving = accelerate || goBack;
      var speed = (accelerate ? 1 : goBack ? -1 : 0) * wheelSpeed * calculatedBoost;
      foreach (var joint in wheelJoints) {
        var motor = joint.motor;
        motor.motorSpeed = speed;
        motor.maxMotorTorque = wheelForce;
        joint.motor = motor;
        joint.useMotor = driving;
      }

      if (accelerate) {
        body.AddForce(new Vector2(forceRight * calculatedBoost, 0), ForceMode2D.Force);
        body.AddForce(body.transform.TransformDirection(relativeForce), ForceMode2D.Force);
        body.AddTorque(-rotationForce, ForceMode2D.Force);
      }

      // Torque is added only while spin in that direction is under maxTiltSpeed. Positive tilt
      // turns the car counterclockwise, nose up.
      if (tilt > 0 && body.angularVelocity < maxTiltSpeed || tilt < 0 && body.angularVelocity > -maxTiltSpeed)
        body.AddTorque(tilt * tiltStrength, ForceMode2D.Force);

      if (body.velocity.magnitude >= movingVelocityThreshold) lastMoveTime = Time.time;
      // Touching the ground or moving keeps the car in the race; neither for cantMoveDelaySeconds
      // loses it.
      if (Time.time - Mathf.Max(lastWheelCollision, lastMoveTime) > cantMoveDelaySeconds) lost = true;
    }

    protected override void onWheelContact(Collision2D collision) {
      base.onWheelContact(collision);
      lastWheelCollision = Time.time;
    }

    /// <summary>Velocity along the body's forward (right) axis; negative when going backwards.</summary>
    protected float calcForwardVelocity() {
      var velocity = body.velocity;
      var forward = (Vector2) body.transform.right;
      return velocity.x * forward.x + velocity.y * forward.y;
    }

    bool isWheel(Rigidbody2D rb) => rb && (rb == leftWheel || rb == rightWheel);
  }
}
