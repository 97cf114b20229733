/*
 * Turns tilt input from two on-screen hold buttons or the arrow keys into a car input on each
 * physics step. The buttons are shown only when the game config supports tilt and enables it.
 * Subclasses override the virtual members to add forward input and other controls.
 */
using Assets.Code.Configuration;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class PlayUI: MonoBehaviour {
    [SerializeField] private UIDownUp leftTilt;
    [SerializeField] private UIDownUp rightTilt;

    public virtual PlayScreen.CarInput fixedUpdateControls() {
      var tilt = 0f;
      // Right gives -1 and left gives +1, so holding both gives 0.
      if (tiltRightTouching()) tilt -= 1;
      if (tiltLeftTouching()) tilt += 1;
      return new PlayScreen.CarInput(
        forward: false, back: false, tilt: tilt
      );
    }

    public virtual void init(GameConfigBase gameCfg, WorldBinding selectedWorld) {
      // If the config does not implement IConfigWithTilt, both buttons keep their current active
      // state.
      foreach (var cfg in F.opt(gameCfg as IConfigWithTilt)) {
        var tiltCfg = cfg.tiltControlSettings;
        leftTilt.gameObject.SetActive(tiltCfg.enabled);
        rightTilt.gameObject.SetActive(tiltCfg.enabled);
      }
    }

    public virtual bool handleBack() { return false; }
    public virtual void completedLevel(float totalTime) { }

    private bool tiltLeftTouching() { return Input.GetKey(KeyCode.LeftArrow) || leftTilt.isDown; }
    private bool tiltRightTouching() { return Input.GetKey(KeyCode.RightArrow) || rightTilt.isDown; }
  }
}
