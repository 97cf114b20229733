/*
 * Adds a turbo button and a finish-place report to the standard controls. Each turbo press outside
 * cooldown plays a sound, writes the serialized turbo values onto the car, and after turboDuration
 * restores the values saved at init. Update counts the cooldown down and refills the button image.
 * When the play state becomes FINISHED, the counter's current place is pushed to onRCFinished.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.PlayUI {
  public class RCPlayUI : StandardPlayUI, IMB_Update {
    readonly Subject<FinishPlace> _onRCFinished = new Subject<FinishPlace>();
    public IObservable<FinishPlace> onRCFinished { get { return _onRCFinished; } }

    [SerializeField] UIClickForwarder turbo;
    [SerializeField] CarSpeedParameters turboParameters;
    [SerializeField] float turboDuration;
    [SerializeField] float turboCooldown;
    [SerializeField] Image turboImage;
    [SerializeField] SoundInfo turboSound;
    [SerializeField] FinishPlaceCounter finishCounter;

    float cooldownLeft;

    /// <summary>
    /// The turbo button runs the car at the turbo speeds for turboDuration, then puts its own back,
    /// and waits out turboCooldown; at the finish the place the counter shows is the result.
    /// </summary>
    public void init(Car car, IRxVal<PlayScreen.PlayState> state) {
      // Saved once, so turbo always restores the car's values as they were at init, not the values
      // it had when turbo started.
      var normal = new CarSpeedParameters(car);
      finishCounter.init(car);
      turbo.onClick.subscribe(_ => {
        if (cooldownLeft > 0) return;
        cooldownLeft = turboCooldown;
        turboSound.play();
        turboParameters.apply(car);
        ASync.WithDelay(turboDuration, () => normal.apply(car), this);
      });
      state.subscribe(s => {
        if (s == PlayScreen.PlayState.FINISHED) _onRCFinished.push(new FinishPlace(finishCounter.place));
      });
    }

    public void Update() {
      cooldownLeft -= Time.deltaTime;
      // For example, with a cooldown of 4 and 1 second left the fill is 0.75. cooldownLeft keeps
      // falling below zero, but the result stays clamped at 1.
      turboImage.fillAmount = Mathf.InverseLerp(turboCooldown, 0, cooldownLeft);
    }

    [System.Serializable]
    public class CarSpeedParameters {
      [SerializeField] float maxSpeed;
      [SerializeField] float wheelSpeed;
      [SerializeField] float wheelForce;
      [SerializeField] float forceRight;
      [SerializeField] float rotationForce;
      [SerializeField] Vector2 relativeForce;

      public CarSpeedParameters(Car car) {
        maxSpeed = car.maxSpeed;
        wheelSpeed = car.wheelSpeed;
        wheelForce = car.wheelForce;
        forceRight = car.forceRight;
        rotationForce = car.rotationForce;
        relativeForce = car.relativeForce;
      }

      public void apply(Car car) {
        car.maxSpeed = maxSpeed;
        car.wheelSpeed = wheelSpeed;
        car.wheelForce = wheelForce;
        car.forceRight = forceRight;
        car.rotationForce = rotationForce;
        car.relativeForce = relativeForce;
      }
    }
  }
}
