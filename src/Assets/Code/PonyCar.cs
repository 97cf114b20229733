/*
 * A car variant driven by a Spine skeleton. Each physics step it picks a jump, run or idle
 * animation from ground contact and speed. It then pushes the body back if it tilts past a set
 * angle range, and finally runs the base car physics. init applies the saved pony skin before the
 * base initialisation, and car audio is turned off.
 */
using Assets.Code.Screens;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Concurrent;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace Assets.Code {
    internal class PonyCar : Car {
        [Header("Pony stuff")]
        [SerializeField] SkeletonAnimation ponyAnimation;
        [SerializeField] private float velocityAnimationScale = 1f;
        [SerializeField] private float idleanimationMaxSpeed = 1f;
        [SerializeField] private float minRotation = -45f;
        [SerializeField] private float maxrotation = 45f;
        [SerializeField] private float rotateBackForce = 50f;
        [SpineAnimation] public string runAnimation;
        [SpineAnimation] public string idleAnimation;
        [SpineAnimation] public string jumpAnimation;

        public override bool disableCarAudio => true;

        public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
            var velocity = calcForwardVelocity();
            // The pony counts as airborne once more than 0.06 s have passed since the last wheel
            // collision.
            var isOffGround = Time.time - lastWheelCollision > 0.06f;

            if (isOffGround) {
                ponyAnimation.timeScale = 1f;
                ponyAnimation.AnimationName = jumpAnimation;
            } else if (Mathf.Abs(velocity) > idleanimationMaxSpeed || accelerate) {
                // Playback speed follows the signed forward velocity times the scale. Accelerating
                // from rest picks run even below idleanimationMaxSpeed.
                ponyAnimation.timeScale = velocity * velocityAnimationScale;
                ponyAnimation.AnimationName = runAnimation;
            } else {
                ponyAnimation.timeScale = 1f;
                ponyAnimation.AnimationName = idleAnimation;
            }

            var angle = body.transform.localEulerAngles.z;
            // localEulerAngles.z lies in 0..360. Mapping values above 180 to negatives turns 350
            // into -10, so the angle can be compared with minRotation and maxrotation.
            if (angle > 180) angle -= 360;
            if (angle < minRotation || angle > maxrotation) {
                // With the defaults, an angle of 60 gets torque -50 and an angle of -60 gets +50,
                // turning the body back toward the range. Between -45 and 45 no torque is applied.
                var force = -rotateBackForce;
                if (angle < minRotation) force = -force;
                body.AddTorque(force);
            }

            base.updatePhysicsInner(accelerate, goBack, tilt);
        }

        public override void init(bool realPlayer = false) {
            var skin = PonyCustomizeScreen.ponySkin;
            // Prefs are read before the skin is applied, so the saved choice is the one shown.
            skin.readPrefs();
            skin.apply(ponyAnimation);
            base.init(realPlayer);
        }
    }
}
