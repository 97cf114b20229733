/*
 * Shows a level's achievement count and its completed-achievement count, and lets the player
 * switch between tilt and button controls; clicking either control flips the shared accelerometer
 * setting, and a subscription to that setting keeps only the matching control visible.
 */
using Assets.Code.Models;
using UnityEngine.UI;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Screens {
  public class AdvancedLevelInfoScreen : Screen {
    public override bool recordInHistory { get { return false; } }
    public GameObject controlsTilt;
    public GameObject controlsButtons;
    public GameObject playButton;

    public Text achevmenText;
    public Text starsText;

    protected override void init() {
      // Both objects run the same toggle, so clicking the visible one inverts the setting and the
      // subscription below swaps which one is shown.
      controlsTilt.uiClick().subscribe(_ => changeControls(_));
      controlsButtons.uiClick().subscribe(_ => changeControls(_));
      Settings.accelerometerControls.subscribe(accel => {
        controlsTilt.gameObject.SetActive(accel);
        controlsButtons.gameObject.SetActive(!accel);
      });
    }

    /// <summary>
    /// Reads the selected world at call time, so it must be called again after the world or level
    /// changes; it returns itself so calls can be chained.
    /// </summary>
    public AdvancedLevelInfoScreen refresh(LevelId levelId) {
      var world = selectedWorld.value;
      var achievements = world.binding.getAchievements(levelId);
      var scoreStars = world.getCompletedAchievements(levelId);
      achevmenText.text = achievements.ToString();
      starsText.text = scoreStars.ToString();
      return this;
    }

    static void changeControls(com.beltelor.TLPLib.Functional.Unit _) => Settings.accelerometerControls.value = !Settings.accelerometerControls.value;
  }
}
