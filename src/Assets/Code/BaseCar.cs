using System.Collections.Generic;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code {
  /// <summary>
  /// The car the race drives: a body on two wheels, which the player's input moves, and the sprites
  /// that dress it. It tells the race what it runs into: the finish, the other triggers it enters
  /// (coins, stars), what it hits and the surface under its wheels.
  /// </summary>
  public class BaseCar : MonoBehaviour, IMB_FixedUpdate, IMB_LateUpdate {
    /// <summary>Tag of the finish line's trigger (the engine's built-in "Finish" tag).</summary>
    public const string FINISH_TAG = "Finish";
    /// <summary>
    /// The wheels are in the air once no wheel has touched anything for this long; the surface
    /// under them is then none.
    /// </summary>
    const float WHEELS_IN_AIR_SECONDS = 0.1f;

    public Rigidbody2D body;
    public Rigidbody2D leftWheel;
    public Rigidbody2D rightWheel;
    /// <summary>Top speed to the right, before any boost.</summary>
    public float maxSpeed = 20;
    /// <summary>Torque per unit of tilt, and the spin it can't push beyond.</summary>
    public float tiltStrength = 10;
    public float maxTiltSpeed = 200;

    /// <summary>Set when the car can't go on, e.g. it lies upside down.</summary>
    [System.NonSerialized] public bool lost;
    /// <summary>Whether the sprites wear a material set by <see cref="setMaterial"/>.</summary>
    public bool materialChanged { get; private set; }
    public CarSprites carSprites { get; private set; }
    /// <summary>
    /// Whether the player's input drives the car; while it is off the car rolls on by itself, e.g.
    /// while a Drasator event or a rocket moves it.
    /// </summary>
    public bool controlsActive { get; private set; } = true;

    /// <summary>Multiplies the wheels' speed and the top speed while a boost runs.</summary>
    public float calculatedBoost { get; private set; } = 1;
    public float calculatedMaxSpeed => maxSpeed * calculatedBoost;

    readonly Subject<Unit> _finishTrigger = new Subject<Unit>();
    /// <summary>The body entered the finish line.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> finishTrigger => _finishTrigger;
    readonly Subject<Collider2D> _carTrigger = new Subject<Collider2D>();
    /// <summary>The other triggers the body enters, e.g. coins and stars.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Collider2D> carTrigger => _carTrigger;
    readonly Subject<Collision2D> _collisions = new Subject<Collision2D>();
    /// <summary>What the body or a wheel hits, once a contact; the car's own parts excluded.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Collision2D> collisions => _collisions;
    readonly Subject<Option<Sprite>> _wheelTouch = new Subject<Option<Sprite>>();
    /// <summary>
    /// The surface the wheels drive on, each time it changes: the sprite of what they touch, or
    /// none when it has no sprite or the wheels are in the air.
    /// </summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Option<Sprite>> wheelTouch => _wheelTouch;
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();
    /// <summary>Each physics step of the car.</summary>
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> onFixedUpdate => _onFixedUpdate;

    bool observing;
    bool wheelPositionsLocked;
    Option<Sprite> surface = F.none<Sprite>();
    float lastWheelContactTime = float.MinValue;
    Option<Coroutine> speedBoostEnd = F.none<Coroutine>();
    readonly List<KeyValuePair<SpriteRenderer, Material>> originalMaterials =
      new List<KeyValuePair<SpriteRenderer, Material>>();

    /// <summary>Dresses the car in a copy of the sprites.</summary>
    public virtual void addSprites(CarSprites carSpritesPrefab, AudioMixerGroup carAudioGroup) {
      carSprites = Instantiate(carSpritesPrefab);
      carSprites.init(this, carAudioGroup);
    }

    /// <summary>
    /// Readies the car for a race: controls on, not lost, no boost, and its triggers and
    /// collisions reported. An opponent's car (not the real player's) is moved to the enemy layers,
    /// so the level's triggers, which look for the player's body and wheels, leave it alone.
    /// </summary>
    public virtual void init(bool realPlayer = false) {
      lost = false;
      controlsActive = true;
      calculatedBoost = 1;

      if (!realPlayer) {
        body.gameObject.setLayerRecursively(SRLayers.Enemy);
        foreach (var wheel in wheels) wheel.gameObject.setLayerRecursively(SRLayers.Enemy_Wheel);
      }

      // Subscribed once, so a second init does not report everything twice.
      if (observing) return;
      observing = true;
      body.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter.subscribe(onBodyTrigger);
      body.gameObject.EnsureComponent<CollisionEnter2D>().collisionEnter.subscribe(onCollision);
      foreach (var wheel in wheels) {
        wheel.gameObject.EnsureComponent<CollisionEnter2D>().collisionEnter.subscribe(onCollision);
        // Enter and stay: the wheel touches something on every step it rests on it.
        wheel.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(c => {
          if (!isOwnPart(c)) onWheelContact(c);
        });
      }
    }

    /// <summary>
    /// One physics step of driving. While the controls are off, the car gets no input: no throttle
    /// either way and no tilt.
    /// </summary>
    public void updatePhysics(bool forward, bool back, float tilt) {
      if (!controlsActive) {
        forward = false;
        back = false;
        tilt = 0;
      }
      updatePhysicsInner(forward, back, tilt);
    }

    /// <summary>One physics step of driving: forward or back, and how much to tilt.</summary>
    public virtual void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {}

    public void setControlsActive(bool active) => controlsActive = active;

    /// <summary>Speed as a share of the top speed, from 0 standing to 1 at top speed or more.</summary>
    public float getCurrentSpeedRatio() {
      var max = calculatedMaxSpeed;
      return max > 0 ? Mathf.Clamp01(body.velocity.magnitude / max) : 0;
    }

    /// <summary>
    /// Multiplies the wheels' speed and the top speed for the duration. A new boost replaces a
    /// running one, and its duration starts over.
    /// </summary>
    public void speedBoost(float multiplier, float duration) {
      foreach (var end in speedBoostEnd) end.stop();
      calculatedBoost = multiplier;
      speedBoostEnd = ASync.WithDelay(duration, () => {
        calculatedBoost = 1;
        speedBoostEnd = F.none<Coroutine>();
      }, this).some();
    }

    /// <summary>
    /// While locked, the wheel sprites stay where they are on the car and only turn, e.g. while an
    /// animation moves the car.
    /// </summary>
    public void lockWheelPositions(bool locked) => wheelPositionsLocked = locked;

    /// <summary>
    /// Draws all the car's sprites with the material, e.g. to look sick, until
    /// <see cref="restoreMaterial"/>. Setting another one keeps the materials to restore.
    /// </summary>
    public void setMaterial(Material mat) {
      if (!materialChanged) {
        originalMaterials.Clear();
        foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
          originalMaterials.Add(new KeyValuePair<SpriteRenderer, Material>(spriteRenderer, spriteRenderer.sharedMaterial));
      }
      foreach (var pair in originalMaterials)
        if (pair.Key) pair.Key.sharedMaterial = mat;
      materialChanged = true;
    }

    /// <summary>Puts back the materials the sprites had before <see cref="setMaterial"/>.</summary>
    public void restoreMaterial() {
      if (!materialChanged) return;
      foreach (var pair in originalMaterials)
        if (pair.Key) pair.Key.sharedMaterial = pair.Value;
      originalMaterials.Clear();
      materialChanged = false;
    }

    public void FixedUpdate() {
      if (surface.isSome && Time.time - lastWheelContactTime > WHEELS_IN_AIR_SECONDS) {
        surface = F.none<Sprite>();
        _wheelTouch.push(surface);
      }
      _onFixedUpdate.push(F.unit);
    }

    public void LateUpdate() {
      if (carSprites) carSprites.lateUpdate(wheelPositionsLocked);
    }

    /// <summary>A wheel touches something that is not part of the car, on every step it does.</summary>
    protected virtual void onWheelContact(Collision2D collision) {
      lastWheelContactTime = Time.time;
      var touched = spriteOf(collision);
      if (touched == surface) return;
      surface = touched;
      _wheelTouch.push(surface);
    }

    void onBodyTrigger(Collider2D collider) {
      if (collider.CompareTag(FINISH_TAG)) _finishTrigger.push(F.unit);
      else _carTrigger.push(collider);
    }

    void onCollision(Collision2D collision) {
      if (!isOwnPart(collision)) _collisions.push(collision);
    }

    IEnumerable<Rigidbody2D> wheels {
      get {
        if (leftWheel) yield return leftWheel;
        if (rightWheel) yield return rightWheel;
      }
    }

    bool isOwnPart(Collision2D collision) {
      var other = collision.rigidbody;
      return other && (other == body || other == leftWheel || other == rightWheel);
    }

    /// <summary>
    /// The sprite that stands for what was touched: its renderer's, or else its
    /// <see cref="SpriteSoundReference"/>'s; the collider's object first, then its body's.
    /// </summary>
    static Option<Sprite> spriteOf(Collision2D collision) {
      var sprite = collision.collider ? Screens.PlayScreen.getSpriteForSound(collision.collider.gameObject) : null;
      if (!sprite && collision.rigidbody) sprite = Screens.PlayScreen.getSpriteForSound(collision.rigidbody.gameObject);
      return sprite ? F.some(sprite) : F.none<Sprite>();
    }
  }
}
