/*
 * Drives a physics car or motorcycle each physics step and turns its motion into game events.
 * updatePhysicsInner caps speed, applies tilt torque, sets the wheel hinge motors, and decides
 * when a flipped, stalled car has lost. The same step turns body rotation and the frame counters
 * into flip counts, wheelie state and tilt, all published through reactive values and subjects.
 * The collision handlers only reset the frame counters, and each step increments them again.
 * addSprites can override the tuning from the sprite prefab, and initAdvanced supplies the play
 * state that head hits need before they count.
 */
using System;
using Assets.Code.Advanced;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.Audio;
using static com.beltelor.TLPLib.Functional.F;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;

namespace Assets.Code {
public class AdvancedCar : BaseCar {
    [SerializeField] private float wheelSpeed = 1500;
    [SerializeField] private float wheelForce = 50;

    private HingeJoint2D[] hingeJoints;
    private Rigidbody2D[] wheels;

    /// <summary>
    /// Declared and never pushed in this class.
    /// </summary>
    [NonSerialized] public Subject<float> collisionForcesWithTerrain = new Subject<float>();

    /// <summary>
    /// Frames since any wheel contact: a collision handler resets it to 0 and each physics step
    /// adds 1.
    /// </summary>
    [NonSerialized] public int framesSinceWheelCollision;
    [NonSerialized] public int framesSinceHeadCollision;
    private bool flippedOver = false;
    [SerializeField] private float cantMoveDelaySeconds = 4f;
    [SerializeField] private float movingVelocityThreshold = 3f;
    private float lastMoveTime;
    [SerializeField] private bool isMotorcycle = false;
    [SerializeField] private bool disableMotorOnHighSpeed = false;
    [SerializeField] private bool breakAtStart = false;

    /// <summary>
    /// Time.time at which the current left-only or right-only contact began; a wheelie publishes
    /// only after it lasts over 1.5 s.
    /// </summary>
    public float wheelieStart { get; private set; }
    /// <summary>
    /// Rotation quadrant from the previous step, or -1 once the car has settled on the ground.
    /// </summary>
    int previousQuadrant = -1;
    int framesSinceWheelLeftCollision;
    int framesSinceWheelRightCollision;
    WheelieState previousWheelie = WheelieState.NONE;
    bool backflipStarted;
    bool frontflipStarted;
    bool previousInAir;
    float airStart;
    int framesOnGround;

    [SerializeField] private Rigidbody2D bikerHead;
    public readonly RxRef<int> backflips = new RxRef<int>(0);
    public readonly RxRef<int> frontflips = new RxRef<int>(0);
    public Subject<Tpl<bool, int>> flipPerformed = new Subject<Tpl<bool, int>>(); //1st -> backflip
    public RxRef<WheelieState> wheelieState = new RxRef<WheelieState>(WheelieState.NONE);
    public readonly RxRef<bool> perfectRun = new RxRef<bool>(true);
    public readonly Subject<Unit> headHit = new Subject<Unit>();
    public readonly RxRef<float> tilt = new RxRef<float>(0);
    [SerializeField] BikerJointSettings jointSettings;

    /// <summary>
    /// Latches true and nothing here sets it back to false.
    /// </summary>
    public bool startedDriving { get; private set; }
    
    IRxVal<Screens.PlayScreen.PlayState> playState;
    public enum WheelieState {
        NONE,
        FRONT,
        BACK
    }

    /// <summary>
    /// Without throttle or reverse, speed is 0; reverse alone flips its sign, so motors turn the
    /// other way.
    /// </summary>
    public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
        var velocity = body.velocity.magnitude;
        // Going right above calculatedMaxSpeed drops throttle, so the motor stops pushing until
        // speed falls.
        if (body.velocity.x > 0 && velocity > calculatedMaxSpeed) accelerate = false;
        var k = 1f;
        var boostPower = 1f;
        var speed = -(wheelSpeed * calculatedBoost * boostPower * k);
        if (!accelerate && goBack) {
            speed = -speed;
        }

        if (!accelerate && !goBack) {
            speed = 0;
        }
        
        bool isAccelerating = accelerate || goBack;
        // With breakAtStart off, the first call already counts as driving.
        if (isAccelerating || !breakAtStart) {
            startedDriving = true;
        }

        if (startedDriving) {
            if (tilt > 0) {
                // Torque is only added while angular velocity in the tilt direction stays below
                // maxTiltSpeed, which caps the spin rate.
                if (body.angularVelocity < this.maxTiltSpeed) {
                    body.AddTorque(tilt * tiltStrength, ForceMode2D.Force);
                }
            }
            else if (tilt < 0) {
                if (body.angularVelocity > -this.maxTiltSpeed) {
                    body.AddTorque(tilt * tiltStrength, ForceMode2D.Force);
                }
            }

            if (jointSettings) {
                // Inputs within ±0.3 keep the biker in the normal pose.
                if (tilt > 0.3f) {
                    jointSettings.setJointTarget(BikerJointSettings.TargetType.BACK);
                }
                else if (tilt < -0.3f) {
                    jointSettings.setJointTarget(BikerJointSettings.TargetType.FORWARD);
                }
                else {
                    jointSettings.setJointTarget(BikerJointSettings.TargetType.NORMAL);
                }
            }
        }

        bool auto = !startedDriving;
        for (var i = 0; i < hingeJoints.Length; i++) {
            var hingeJoint = hingeJoints[i];
            var motor = hingeJoint.motor;
            motor.motorSpeed = -speed;
            motor.maxMotorTorque = wheelForce;
            var useMotor = isAccelerating;
            // jointSpeed above the commanded speed turns the motor off, so the wheel coasts.
            if (disableMotorOnHighSpeed && hingeJoint.jointSpeed > -speed) {
                useMotor = false;
            }

            // Before driving starts, an enabled motor at speed 0 holds the wheels still like a
            // brake.
            if (auto) {
                useMotor = true;
                motor.motorSpeed = 0;
            }
            hingeJoint.motor = motor;
            hingeJoint.useMotor = useMotor;
        }

        var rot = body.transform.eulerAngles.z;
        // eulerAngles.z lies in 0–360, so 180 is upside down; a motorcycle counts as flipped only
        // in the narrower 100–240 band.
        if (!isMotorcycle) {
            flippedOver = rot >= 90 && rot <= 270;
        } else {
            flippedOver = rot >= 100 && rot <= 240;
        }

        if (body.velocity.magnitude >= movingVelocityThreshold) {
            this.lastMoveTime = Time.time;
        }

        if (flippedOver &&
            Time.time - Math.Max(Time.time - framesSinceWheelCollision * Time.fixedDeltaTime, this.lastMoveTime) > cantMoveDelaySeconds) {
            lost = true;
        }

        // inAir only feeds previousInAir, which sets airStart.
        bool inAirWheel = framesSinceWheelCollision >= 3;
        bool inAirHead = framesSinceHeadCollision >= 2;
        bool inAir = inAirHead && inAirWheel;
        int quadrant = 0;
        // Quadrants: 0 spans 315–45 (z of 315 or more leaves 0), 1 is 45–135, 2 is 135–225, 3 is
        // 225–315.
        if (rot < 45) {
            quadrant = 0;
        }
        else if (rot < 135) {
            quadrant = 1;
        }
        else if (rot < 225) {
            quadrant = 2;
        }
        else if (rot < 315) {
            quadrant = 3;
        }

        // Upside down in quadrant 2, head contact alone is not enough; the wheels must also be off
        // the ground.
        bool startFlipping = inAirHead && (quadrant != 2 || inAirWheel);
        if (startFlipping) {
            framesOnGround = 0;
        }
        else {
            framesOnGround++;
            // A recent head contact adds 4 per step instead of 1, so the reset after 20 comes
            // sooner.
            if (framesSinceHeadCollision <= 2) {
                framesOnGround += 3;
            }
        }

        if (startFlipping) {
            if (!previousInAir) {
                airStart = Time.time;
            }
            if (quadrant == 1) {
                backflipStarted = true;
            }

            if (quadrant == 3) {
                frontflipStarted = true;
            }

            // A flip counts only on return to quadrant 0 from the far side. Counterclockwise
            // 0→1→2→3→0 is a backflip; a wobble 0→1→0 clears the flags without counting.
            if (quadrant == 0) {
                if (previousQuadrant == 3 && backflipStarted) {
                    backflips.value++;
                    flipPerformed.push(t(true, 1));
                }

                if (previousQuadrant == 1 && frontflipStarted) {
                    frontflips.value++;
                    flipPerformed.push(t(false, 1));
                }

                backflipStarted = false;
                frontflipStarted = false;
            }
        }
        else {
            // A brief landing keeps flip progress; past 20 steps of ground contact it is dropped.
            if (framesOnGround > 20) {
                previousQuadrant = -1;
                backflipStarted = false;
                frontflipStarted = false;
            }
        }

        bool leftOnGround = framesSinceWheelLeftCollision <= 3;
        bool rightOnGround = framesSinceWheelRightCollision <= 3;
        WheelieState wheelie = WheelieState.NONE;
        // Exactly one wheel touched in the last 3 frames and the head is clear: left alone is
        // BACK, right alone is FRONT.
        if ((leftOnGround ^ rightOnGround) && framesSinceHeadCollision > 1) {
            if (leftOnGround) {
                wheelie = WheelieState.BACK;
            }
            else if (rightOnGround) {
                wheelie = WheelieState.FRONT;
            }

            if (previousWheelie == WheelieState.NONE) {
                wheelieStart = Time.time;
            }
        }

        previousInAir = inAir;
        previousQuadrant = quadrant;
        previousWheelie = wheelie;
        if (wheelie != WheelieState.NONE && Time.time - wheelieStart > 1.5f) {
            wheelieState.value = wheelie;
        }
        else {
            wheelieState.value = WheelieState.NONE;
        }

        this.tilt.value = tilt;
        // Counters go up after every check, so a contact since the last step reads as 0 here.
        this.framesSinceWheelLeftCollision++;
        this.framesSinceWheelRightCollision++;
        this.framesSinceWheelCollision++;
        this.framesSinceHeadCollision++;
    }

    public override void addSprites(CarSprites carSpritesPrefab, AudioMixerGroup carAudioGroup) {
        base.addSprites(carSpritesPrefab, carAudioGroup);
        // Only prefabs with CarAdvancedStats override the tuning; stats.maxSpeed becomes the tilt
        // spin cap.
        foreach (var stats in opt(carSpritesPrefab.GetComponent<CarAdvancedStats>())) {
            wheelForce = stats.acceleration;
            this.maxTiltSpeed = stats.maxSpeed;
            this.tiltStrength = stats.tilt;
            changeMaterialFriction(stats.wheelsFriction, leftWheel);
            changeMaterialFriction(stats.wheelsFriction, rightWheel);
        }
    }

    static void changeMaterialFriction(float newFriction, Rigidbody2D wheel) {
        var collider = wheel.GetComponent<Collider2D>();
        // Clones the shared material so colliders sharing the asset keep their friction.
        var mat = Instantiate(collider.sharedMaterial);
        mat.friction = newFriction;
        collider.sharedMaterial = mat;
    }
    
    public void initAdvanced(IRxVal<Screens.PlayScreen.PlayState> state) {
        this.playState = state;
    }
    private void onHeadCollision(Collision2D c) {
        // Contacts with the car's own body, wheels or cage are ignored; before initAdvanced, head
        // contacts only reset the counter.
        if (!c.gameObject) return;
        var layer = c.gameObject.layer;
        if (layer == SRLayers.Body || layer == SRLayers.Wheel ||
            layer == SRLayers.Biker_Cage) return;
        this.framesSinceHeadCollision = 0;
        if (this.playState != null && this.playState.value == Screens.PlayScreen.PlayState.PLAYING) {
            // Nothing here sets perfectRun back to true.
            perfectRun.value = false;
            this.headHit.push(F.unit);
        }
    }
    private void onWheelCollision(Collision2D c) => this.framesSinceWheelCollision = 0;
    private void onLeftWheelCollision(Collision2D c) => this.framesSinceWheelLeftCollision = 0;
    private void onRightWheelCollision(Collision2D c) => this.framesSinceWheelRightCollision = 0;
}
}
