/*
 * Replaces the engine loop with a sick clip while car.materialChanged is true. Clip swaps and
 * one-shot sounds happen only on the step the state changes.
 */
using Assets.Code.Sounds;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
    public class CarAudioWithSick : CarAudio {
        [CanBeNull] public AudioClip sickAudio;
        public float sickVolume = 1;
        public SoundInfo healSound;
        public SoundInfo gotSickSound;

        private bool wasSick;

        public override void fixedUpdate(bool goForward) {
            if (car == null) return;
            // While sick, base.fixedUpdate is skipped and Update keeps the pitch and volume set on
            // entering, the volume still muted and paused as the engine's.
            if (car.materialChanged) {
                if (!wasSick) {
                    audio.clip = sickAudio;
                    audio.pitch = 1;
                    audio.volume = sickVolume;
                    audio.Play();
                    if (gotSickSound) gotSickSound.play();
                }
            }
            else {
                if (wasSick) {
                    audio.clip = audioClip;
                    audio.Play();
                    if (healSound) healSound.play();
                }

                base.fixedUpdate(goForward);
            }

            // Recorded after the checks, so the next step can detect a change.
            wasSick = car.materialChanged;
        }

        public override void Update() {
            if (!wasSick) base.Update();
            else audio.volume = sickVolume * volumeMultiplier * pauseMultiplier;
        }
    }
}
