/*
 * Visual skin attached to a car's physics body: it follows the body, sets up wheel sprites,
 * optional cargo and custom audio, and fades all its sprites and text through one alpha value.
 * init must run before lateUpdate and the fades have any effect.
 */
using System.Collections;
using AdvancedInspector;
using Assets.Code.Advanced;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Coroutine = UnityEngine.Coroutine;


namespace Assets.Code {
public class CarSprites : MonoBehaviour, IMB_OnValidate, IMB_FixedUpdate {
    const string GROUP_IAPS = "iaps";

    [Group(GROUP_IAPS)] public IAP iapData;

    public WorldCarType[] types;
    public Transform body;
    public Transform leftWheel;
    public Transform rightWheel;
    public Vector2 iconOffset;
    public float iconScaleFactor = 1;
    public Rigidbody2D cargoPrefab;
    [CanBeNull] public Animator animator;
    [CanBeNull] public global::Spine.Unity.SkeletonAnimation skeletonAnimation;
    public float animatorSpeedRatio;
    public Material customBikerMaterial;
    public CarAudio customAudio;
    [Tooltip("Particles that will be enabled on next frame")]
    public ParticleSystem particles;
    public UnityEvent onInitialize;
    public DrasatorCarParticles drasatorParticles;

    private Rigidbody2D cargo;
    private BaseCar car;
    private WheelSprite leftSprite;
    private WheelSprite rightSprite;

    private readonly IRxRef<float> _alpha = RxRef.a(1f);
    private Option<Coroutine> fadingCoroutine;

    public IRxVal<float> alpha => _alpha;

    public void init(BaseCar car, AudioMixerGroup carAudioGroup) {

        this.car = car;
        if (this.customBikerMaterial != null) {
            // Applies to the car's own renderers, not to this object's.
            var renderers = car.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in renderers)
                spriteRenderer.sharedMaterial = this.customBikerMaterial;
        }

        // Parenting with a zeroed local pose makes the skin follow the body with no offset.
        this.transform.parent = this.car.body.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;
        if (leftWheel && this.car.leftWheel) {
            leftSprite = leftWheel.gameObject.EnsureComponent<WheelSprite>();
            leftSprite.init(this.car.leftWheel, this.car);
        }

        if (rightWheel && this.car.rightWheel) {
            rightSprite = rightWheel.gameObject.EnsureComponent<WheelSprite>();
            rightSprite.init(this.car.rightWheel, this.car);
        }

        if (cargoPrefab != null) {
            // The cargo body is instantiated separately, not parented; FixedUpdate drags it along.
            this.cargo = Instantiate(cargoPrefab, this.car.body.transform.position,
                this.car.body.transform.rotation);
        }

        if (customAudio) {
            customAudio.init(car, carAudioGroup);
        }
        
        onInitialize.Invoke();

        // Renderers are captured once, so any added later do not fade.
        var bodyRenderers = GetComponentsInChildren<SpriteRenderer>();
        var uiRenderers = GetComponentsInChildren<TextMesh>();
        alpha.subscribe(val => {
            foreach (var spriteRenderer in bodyRenderers) {
                var color = spriteRenderer.color;
                color.a = val;
                spriteRenderer.color = color;
            }
            foreach (var textMesh in uiRenderers) {
                var color = textMesh.color;
                color.a = val;
                textMesh.color = color;
            }
        });
    }

    public void rotateWheels(float amount) {
        if (this.animator) {
            // Sets a fixed animator speed of 1 whatever the amount.
            this.animator.SetFloat("speed", 1);
        }
        leftSprite?.rotateWheelsInMenu(amount);
        rightSprite?.rotateWheelsInMenu(amount);
    }

    public void initMenu() {
        // Menu use adds wheel sprites without init or a car, so lateUpdate stays inactive.
        if (leftWheel)
            leftSprite = leftWheel.gameObject.EnsureComponent<WheelSprite>();
        if (rightWheel)
            rightSprite = rightWheel.gameObject.EnsureComponent<WheelSprite>();
    }

    public void lateUpdate(bool wheelPositionsLocked) {
        if (car == null) return;
        leftSprite?.onLateUpdate(wheelPositionsLocked);
        rightSprite?.onLateUpdate(wheelPositionsLocked);
        if (animator) {
            // Animation speed comes from the left wheel's angular velocity scaled by
            // animatorSpeedRatio.
            var wheelSpeed = this.car.leftWheel.angularVelocity;
            this.animator.SetFloat("speed", wheelSpeed * animatorSpeedRatio);
        }
        if (skeletonAnimation) {
            var wheelSpeed = car.leftWheel.angularVelocity;
            // Clamped at 0, so the skeleton pauses instead of running backwards when the wheel
            // spins in reverse.
            skeletonAnimation.timeScale = Mathf.Max(wheelSpeed * animatorSpeedRatio, 0);
        }
    }

    public void OnValidate() {
        try {
            iapData.onValidate();
            if ((types?.Length ?? 0) == 0) {
                // Leaves one null entry so the array is never empty.
                types = new WorldCarType[1];
            }
        }
        catch (System.Exception e) {
            Log.error($"For object '{gameObject.name}'", e);
            // Logs the object name, then rethrows.
            throw;
        }
    }
    public void FixedUpdate() {
        if (cargo != null) {
            // MovePosition and MoveRotation keep the cargo on the body through physics, not by
            // teleporting the transform.
            this.cargo.MovePosition(this.car.body.position);
            this.cargo.MoveRotation(this.car.body.rotation);
        }
    }

    public void fadeOut(float time, float targetAlpha = 0) {
        fadeAllSprites(targetAlpha, time);
        
    }

    public void fadeIn(float time) {
        fadeAllSprites(1, time);
    }

    void fadeAllSprites(float targetAlpha, float time) {
        // Stops the running fade so only one drives alpha; the new fade starts from the current
        // alpha.
        foreach (var cor in fadingCoroutine) StopCoroutine(cor);
        fadingCoroutine = StartCoroutine(spriteAlphaFade(alpha.value, targetAlpha, time)).some();
    }

    IEnumerator spriteAlphaFade(float from, float to, float time) {
        foreach (var percentage in new CoroutineInterval(time.seconds(), TimeScale.Update)) {
            _alpha.value = Mathf.Lerp(from, to, percentage.value);
            yield return null;
        }

        // Sets the exact target in case the last interval step stops short of it.
        _alpha.value = to;
    }
}
}
