/*
 * Aims a water cannon at colliders tagged "fire" that touch the triggers of a given rigidbody, and
 * while enabled damages the targeted FirefighterFire every physics step. init has to run first: it
 * caches the body, subscribes trigger enter and exit events that keep activeColliders up to date,
 * and starts with the cannon off. refreshColliders chooses activeTarget from that list, and
 * FixedUpdate drops dead targets, turns toward the current one and applies damage. enableCannon
 * switches particle emission, sound and the damage flag together.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Assets.Code.Firefighters {
    class FirefighterCannon : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
        public bool hasTarget { get; private set; }
        public Collider2D activeTarget { get; private set; }
        public bool cannonEnabled { get; private set; }

        public ParticleSystem waterParticles;
        public ContinuousSoundPlayer sound;

        private Rigidbody2D body;

        private List<Collider2D> activeColliders;

        private ParticleSystem.EmissionModule emission;

        private bool rotateToTarget;

        public void Start() {
            if (!sound) {
                sound = GetComponent<ContinuousSoundPlayer>();
            }
        }

        public void init(Rigidbody2D body, bool rotateToTarget=true) {
            this.rotateToTarget = rotateToTarget;
            this.body = body;
            if (waterParticles) {
                // Emission is cached only when particles are assigned, and enableCannon checks
                // waterParticles again before it uses the module.
                emission = waterParticles.emission;
            }

            activeColliders = new List<Collider2D>();
            // The trigger components sit on the body's object, not this one, so the cannon reacts
            // to what the body touches. Add does no duplicate check, and the exit handler removes
            // only one occurrence.
            body.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
                .filter(isFire)
                .subscribe(c => {
                    activeColliders.Add(c);
                    refreshColliders();
                });
            body.gameObject.EnsureComponent<TriggerExit2D>().triggerExit
                .filter(isFire)
                .subscribe(c => {
                    if (activeColliders.Contains(c)) {
                        activeColliders.Remove(c);
                        refreshColliders();
                    }
                });

            // The cannon starts off, so particles and sound stay silent until the owner turns them
            // on.
            enableCannon(false);
        }

        private void refreshColliders() {
            // The current target is kept while it is still in the list. Only when it is gone does
            // the oldest remaining entry become the target.
            if (activeTarget == null || !activeColliders.Contains(activeTarget)) {
                if (activeColliders.Contains(activeTarget)) {
                    activeColliders.Remove(activeTarget);
                }

                activeTarget = null;
                hasTarget = false;
                if (activeColliders.Count > 0) {
                    activeTarget = activeColliders.First();
                    hasTarget = true;
                }
            }
        }

        private bool isFire(Collider2D collider) {
            return collider.CompareTag("fire");
        }

        public void enableCannon(bool enable) {
            if (waterParticles) {
                emission.enabled = enable;
            }
            
            cannonEnabled = enable;

            if (sound) {
                if (enable) {
                    sound.play();
                } else {
                    sound.stop();
                }
            }
        }

        public void FixedUpdate() {
            if (!body) return;

            // This is the resting angle when there is no target: the body's z rotation plus 10
            // degrees.
            var rotationAngle = body.transform.rotation.eulerAngles.z + 10;

            if (hasTarget) {
                // Unity's bool conversion is false for a destroyed collider, so a destroyed or
                // disabled target is dropped and the next one in the list is picked.
                if (!activeTarget || !activeTarget.enabled) {
                    if (activeColliders.Contains(activeTarget)) {
                        activeColliders.Remove(activeTarget);
                    }
                    activeTarget = null;
                    hasTarget = false;
                    refreshColliders();
                }

                if (activeTarget) {
                    var direction = activeTarget.transform.position - transform.position;

                    // The aim is lifted by 20% of the distance. For example, a target 10 units
                    // away at the same height gives direction (10, 2), which is about 11.3
                    // degrees.
                    direction.y += direction.magnitude * 0.2f;
                    
                    rotationAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                    if (cannonEnabled) {
                        foreach (var fire in F.opt(activeTarget.GetComponent<FirefighterFire>())) {
                            // Damage equals the step time, so spraying one fire for a full second
                            // deals 1 damage.
                            fire.takeDamage(Time.fixedDeltaTime);
                        }
                    }
                }
            }

            if (rotateToTarget) {
                // With t = fixedDeltaTime * 10, a 0.02 s step moves 20% of the remaining angle, so
                // the cannon eases toward its aim.
                transform.rotation = Quaternion.Slerp(
                    transform.rotation,
                    Quaternion.Euler(0, 0, rotationAngle),
                    Time.fixedDeltaTime * 10f
                );
            }
        }
    }
}
