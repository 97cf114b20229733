/*
 * Adds a fire button to the standard controls for a car that carries a CarProjectileBinding. A
 * press outside cooldown starts the cooldown, plays the binding's particles if there are any, and
 * runs a coroutine that fires projectileCount shots. Each shot pushes the car back and launches a
 * new projectile along the shot point's right axis. Update counts the cooldown down and fills the
 * button image.
 */
using System.Collections;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  class TankPlayUI : StandardPlayUI, IMB_Update {
    [SerializeField] UIClickForwarder fireClick;
    [SerializeField] Image fireImage;
    float currentCooldown;

    Option<float> fireCooldown = F.none<float>();

    /// <summary>
    /// The fire button shoots the car's cannon, then the cannon waits out its cooldown.
    /// </summary>
    public void init(BaseCar car) {
      // Expects the car or one of its children to have a CarProjectileBinding.
      var binding = car.GetComponentInChildren<CarProjectileBinding>();
      fireCooldown = binding.fireCooldown.some();
      fireClick.onClick.subscribe(_ => {
        if (currentCooldown > 0) return;
        currentCooldown = binding.fireCooldown;
        if (binding.particles) binding.particles.Play();
        StartCoroutine(fireCannon(binding, car));
      });
    }

    public void Update() {
      // fireCooldown stays none until init, so before that Update does nothing.
      foreach (var cooldown in fireCooldown) {
        currentCooldown -= Time.deltaTime;
        fireImage.fillAmount = Mathf.InverseLerp(cooldown, 0, currentCooldown);
      }
    }

    public IEnumerator fireCannon(CarProjectileBinding binding, BaseCar car) {
        for (var i = 0; i < binding.projectileCount; i++) {
            shootProjectile(binding, car);
            // Waits after every shot, the last one too. For example, 3 shots at 0.2 seconds put
            // 0.4 seconds between the first and last shot.
            yield return new WaitForSeconds(binding.projectileShootingRate);
        }
    }

    public void shootProjectile(CarProjectileBinding binding, BaseCar car) {
        var direction = binding.shotPosition.right;
        // The recoil impulse points opposite to the shot direction.
        car.body.AddForce(-direction * binding.pushBackForce, ForceMode2D.Impulse);

        var projectile = Instantiate(binding.projectilePrefab);
        projectile.changeImageRotation(binding.shotPosition.rotation);
        projectile.transform.position = binding.shotPosition.position;
        projectile.body.AddForce(direction * binding.fireForce, ForceMode2D.Impulse);
    }
  }
}
