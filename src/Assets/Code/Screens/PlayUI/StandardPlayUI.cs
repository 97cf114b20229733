/*
 * Adds forward input to the base tilt controls from the go button, joystick button 0, the up arrow
 * or space. If a UIDownScale is present, it shows that input as a pressed look. init runs the base
 * setup and lifts the UI by bannerOffsetY while moveGUIUp is true.
 */
using Assets.Code.Configuration;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class StandardPlayUI : PlayUI {
    [SerializeField] int bannerOffsetY = 75;
    [SerializeField] Transform uIPosition;
    public UIDownUp goButton;
    public UnityEngine.UI.Image goButtonImage;

    Option< UIDownScale > uiDownScale;

    public override PlayScreen.CarInput fixedUpdateControls() {
      var controls = base.fixedUpdateControls();
      var forward = goButton.isDown;
      forward |= Input.GetKey(KeyCode.JoystickButton0);
      forward |= Input.GetKey(KeyCode.UpArrow);
      forward |= Input.GetKey(KeyCode.Space);

      foreach (var uiDown in uiDownScale) {
        if(forward) uiDown.pointerDown();
        else uiDown.pointerUp();
      }

      return new PlayScreen.CarInput(
        forward: forward || controls.forward,
        back: controls.back,
        tilt: controls.tilt
      );
    }

    public void init(
      GameConfigBase gameCfg, WorldBinding selectedWorld, IRxVal<bool> moveGUIUp
    ) {
      // An exception from the base setup or the subscription stops the rest of this setup and is
      // logged as a warning instead of being thrown.
      foreach (var e in F.doTry(() => {
          base.init(gameCfg, selectedWorld);
          moveGUIUp.subscribeWhileAlive(this, b => {
            // For example, true puts the UI at y 75 with the default offset, and false puts it
            // back at 0.
            uIPosition.localPosition = new Vector3(0, b ? bannerOffsetY : 0);
          });
        }).exception) {
        if (Log.isWarn) Log.warn(e);
      }
    }
  }
}
