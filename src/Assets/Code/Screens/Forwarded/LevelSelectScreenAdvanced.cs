/*
 * Puts a level info step and a fuel refill panel between the level buttons and the level start. A
 * click on a playable level opens the info panel and remembers that level. The info panel's play
 * button then closes the panels and pushes the remembered level as the start. The refill buttons
 * push refill events, and the refill panel closes once fuel reaches the maximum. Each show method
 * hides both panels first, so at most one is open at a time.
 */
using AdvancedInspector;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded
{
  [AdvancedInspector(true)]
  public class LevelSelectScreenAdvanced : LevelSelectScreen, IAdvancedScreenElement
  {
    readonly Subject<LevelId> advancedPlayClick = new Subject<LevelId>();

    public LevelInfoPanelBinding levelInfoPanel;
    public GasRefillPanelBinding gasRefillPanel;
    public GameObject refillButton;

    /// <summary>
    /// Set only when the info panel opens. The play button sends this value, so it is always the
    /// level whose info was shown.
    /// </summary>
    LevelId selectedLevelId;

    /// <summary>
    /// Replaces the base stream, so a plain level button click no longer starts a level by itself.
    /// </summary>
    public override Observable<LevelId> levelStart => advancedPlayClick;

    protected override void init() {
      hidePanels();
      levelInfoPanel.playButton.uiClick().subscribe(_ => {
        hidePanels();
        advancedPlayClick.push(selectedLevelId);
      });
      levelSelectPanel.levelButtonClick.subscribe(levelId => {
        // A level that the world refuses is ignored, and any open panel stays as it is.
        if (world.canPlayLevel(levelId)) {
          showLevelInfoPanel(levelId);
        }
      });
      levelInfoPanel.closeButton.uiClick().subscribe(_ => hidePanels());
      gasRefillPanel.closeButton.uiClick().subscribe(_ => hidePanels());
      gasRefillPanel.freeRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.Free)));
      gasRefillPanel.buyRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.Buy)));
      gasRefillPanel.watchVideo.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.WatchAd)));
      refillButton.uiClick().subscribe(_ => showRefillPanel());
    }

    protected override void OnEnable() {
      base.OnEnable();
      // The screen always starts with both panels closed each time it is enabled.
      hidePanels();
    }

    /// <summary>
    /// Returns true when back closed an open panel, and false when neither panel was open.
    /// </summary>
    public override bool handleBack() {
      if (levelInfoPanel.gameObject.activeSelf || gasRefillPanel.gameObject.activeSelf) {
        hidePanels();
        return true;
      }
      return false;
    }

    void hidePanels() {
      levelInfoPanel.gameObject.SetActive(false);
      hideRefillPanel();
    }

    public void showLevelInfoPanel(LevelId levelId) {
      hidePanels();
      selectedLevelId = levelId;
      levelInfoPanel.gameObject.SetActive(true);
      levelInfoPanel.setLevel(levelId, world);
    }

    public void showRefillPanel() {
      hidePanels();
      gasRefillPanel.gameObject.SetActive(true);
    }

    public void hideRefillPanel() {
      gasRefillPanel.gameObject.SetActive(false);
    }

    public void initAdvanced(AdvancedGameModel model) {
      gasRefillPanel.freeRefillEnabled(model.freeRefills);
      model.currentFuel.subscribe(fuel => {
        // A full tank hides the refill panel. For example, with maxFuel 5, fuel 5 closes it and
        // fuel 4 leaves it open.
        if (fuel >= model.maxFuel) {
          hideRefillPanel();
        }
      });
    }
  }
}
