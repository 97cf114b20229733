/*
 * Moves a rigidbody along x through three states: it runs right, stops near a fire while the
 * cannon sprays, then turns and runs left. A timer starts at spawn, and once it passes activeTime
 * the state becomes RETURNING. Nothing leaves that state. Start passes the body to cannon.init so
 * the cannon can collect targets.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Firefighters {
    class FirefighterMonkey : MonoBehaviour {
        public Rigidbody2D body;
        public FirefighterCannon cannon;

        public float maxSpeed = 20;
        public float force = 10;

        public float activeTime = 5;

        public float brakeRatio = 1;

        public float walkDistanceFromFire = 17f;

        enum State {
            RUNNING, ACTIVE, RETURNING
        }

        private State curState = State.RUNNING;
        private float timeElapsed;

        Collider2D cannonTarget;

        internal void Start() {
            cannon.init(body);
        }

        void changeState(State nextState) {
            if (nextState == curState) return;
            curState = nextState;

            switch (nextState) {
                case State.RUNNING:
                    break;
                case State.ACTIVE:
                    // The target is remembered here so that ACTIVE ends as soon as the cannon
                    // moves on to a different fire.
                    cannonTarget = cannon.activeTarget;
                    break;
                case State.RETURNING:
                    var scale = transform.localScale;
                    scale.x *= -1;
                    transform.localScale = scale;

                    // The sprite is mirrored on x and the whole hierarchy moves to the Enemy
                    // layer.
                    gameObject.setLayerRecursively(SRLayers.Enemy);
                    break;
            }
        }

        internal void FixedUpdate() {
            timeElapsed += Time.fixedDeltaTime;

            if (timeElapsed > activeTime) {
                changeState(State.RETURNING);
            }

            if (curState == State.RUNNING) {
                goForward();

                // Spraying starts only when there is a target and at least 0.5 s has passed.
                if (cannon.activeTarget && timeElapsed > 0.5f) {
                    changeState(State.ACTIVE);
                }

                cannon.enableCannon(false);
            } else if (curState == State.ACTIVE) {
                
                cannon.enableCannon(true);
                
                if (!cannon.activeTarget || (cannon.activeTarget != cannonTarget)) {
                    changeState(State.RETURNING);
                } else {
                    var targetDist = cannon.activeTarget.transform.position.x - transform.position.x;
                    // Distance is measured on x only. The monkey keeps pushing right while the
                    // fire is more than walkDistanceFromFire ahead, and brakes otherwise.
                    if (targetDist > walkDistanceFromFire) {
                        goForward();
                    } else {
                        stop();
                    }
                }


            } else if (curState == State.RETURNING) {

                cannon.enableCannon(false);
                
                // Leftward force is applied only while leftward speed is below maxSpeed.
                if (body.velocity.x > -maxSpeed) {
                    body.AddForce(new Vector2(-force, 0));
                }
            }
        }

        private void stop() {
            // The braking force opposes x velocity in proportion to brakeRatio. For example, a
            // velocity of 5 with a ratio of 1 gives a force of -5.
            body.AddForce(new Vector2(-body.velocity.x * brakeRatio, 0));
        }

        private void goForward() {
            if (body.velocity.x < maxSpeed) {
                body.AddForce(new Vector2(force, 0));
            }
        }
    }
}
