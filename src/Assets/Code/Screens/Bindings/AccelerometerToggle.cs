using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Screens.Bindings {
  public class AccelerometerToggle : ToggleBinding, IMB_Start {
    /// <summary>Is SET to is TRUE? If not then it is inverted </summary>
    public bool enablesAccelerometer;

    /// <summary>
    /// A press writes this toggle's target value; the shown state follows the setting for as long
    /// as this object lives.
    /// </summary>
    public void Start() {
      uiClick.subscribe(_ => Settings.accelerometerControls.value = enablesAccelerometer);
      // XOR with the negated flag shows on when the setting matches enablesAccelerometer, for
      // example false with false gives true.
      Settings.accelerometerControls.subscribeWhileAlive(
        this, b => setEnabled(b ^ !enablesAccelerometer)
      );
    }
  }
}
