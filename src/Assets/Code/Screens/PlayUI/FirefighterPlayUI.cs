using Assets.Code.Firefighters;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Race controls of the firefighters' version: while the spray button is held, the car's water
  /// cannon sprays the fire it aims at.
  /// </summary>
  public class FirefighterPlayUI : StandardPlayUI, IMB_Update {
    [SerializeField] UIDownUp sprayButton;
    FirefighterCannon cannon;

    public void init(BaseCar car) {
      cannon = car.GetComponentInChildren<FirefighterCannon>();
      cannon.init(car.body);
    }

    public void Update() {
      if (cannon && cannon.cannonEnabled != sprayButton.isDown) cannon.enableCannon(sprayButton.isDown);
    }
  }
}
