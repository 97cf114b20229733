/*
 * Plays a looping engine sound whose pitch rises with the car body's speed while driving forward
 * and whose volume is scaled by the sounds setting and a pause factor. Call init first: it stores
 * the car, tracks the setting, may play a one-shot start sound, adds the AudioSource and schedules
 * the loop. fixedUpdate stores the forward flag that Update reads each frame, and pause and resume
 * zero or restore the volume factor.
 */
using Assets.Code.Sounds;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.Audio;
using Settings = com.beltelor.ObroVia.Settings;

// car engine sound
namespace Assets.Code {

public class CarAudio : MonoBehaviour, IMB_Update {
    public float volume = 1f;
    public float initialPitch = 0.8f;
    public float speedPitch = 0.05f;
    public float maxPitch = 3f;
    public SoundInfo startEngine;
    public float audioDelay;
    public float touchFadeSpeed = 1f;
    public AudioClip audioClip;
    public bool onlyOnTouch;
    
    protected BaseCar car;
    protected AudioSource audio;

    protected float volumeMultiplier = 1f;
    protected float pauseMultiplier = 1f;
    // The level that onlyOnTouch fades, before the multipliers.
    private float touchVolume;
    private bool goForward;

    public void init(BaseCar car, AudioMixerGroup carAudioGroup) {
        this.car = car;

        // Muting only sets volumeMultiplier to 0, so the loop keeps running silently and comes
        // back at once when sounds are re-enabled.
        Settings.soundsEnabled.subscribeWhileAlive(this, enabled =>
            volumeMultiplier = enabled ? 1 : 0
        );

        if (Settings.soundsEnabled.value && startEngine)
        {
            var sound = startEngine.play();
            sound.outputAudioMixerGroup = carAudioGroup;
        }

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = audioClip;
        audio.loop = true;
        audio.volume = volume * volumeMultiplier * pauseMultiplier;
        touchVolume = volume;
        audio.outputAudioMixerGroup = carAudioGroup;
        // Scheduled on the DSP clock, so the loop starts audioDelay seconds after init.
        audio.PlayScheduled(AudioSettings.dspTime + audioDelay);
    }

    public virtual void fixedUpdate(bool goForward) {
        this.goForward = goForward;
    }

    public virtual void Update() {
        // Until init has run there is no car or AudioSource, so Update does nothing.
        if (car == null) return;
        var velocity = car.body.velocity.magnitude;
        // With initialPitch 0.8, speed 10 and speedPitch 0.05, forward gives 0.8 + 0.5 = 1.3,
        // otherwise 0.8; the next line caps it at maxPitch.
        audio.pitch = initialPitch + (this.goForward ? velocity * speedPitch : 0);
        if (audio.pitch > maxPitch) audio.pitch = maxPitch;
        audio.volume = volume * volumeMultiplier * pauseMultiplier;
        
        if (onlyOnTouch) {
            var targetVolume = 0f;
            if (car.leftWheel.IsTouchingLayers()
                || car.rightWheel.IsTouchingLayers()
            ) {
                targetVolume = volume;
            }
            // Unscaled time keeps the fade moving under a changed time scale; touchVolume 1,
            // target 0, dt 0.1, touchFadeSpeed 1 gives 0.9.
            touchVolume = Mathf.Lerp(touchVolume, targetVolume, Time.unscaledDeltaTime * touchFadeSpeed);
            audio.volume = volumeMultiplier * pauseMultiplier * touchVolume;
        }
        else {
            audio.volume = volume * volumeMultiplier * pauseMultiplier;
        }
    }

    public void pause() {
        pauseMultiplier = 0;
    }

    public void resume() {
        pauseMultiplier = 1;
    }
}
}
