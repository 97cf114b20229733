/*
 * Holds scene references to the fixed screens and shared UI pieces. init merges the fixed screens
 * with extra ones into allScreens and starts every screen inactive.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class ScreensBinding : MonoBehaviour {
    public StartScreen          start;
    public CarSelectScreenForwarder carSelect;
    public LevelSelectScreenForwarder levelSelect;
    public WorldSelectScreen    worldSelect;
    public PlayScreen           play;
    public LevelFinishedScreenForwarder levelFinished;
    public LoadingScreen        loading;
    public SettingsScreen       settings;
    public ReviveScreen         revive;

    public Endless.MissionPopup missionPopup;

    public JaltavanFloatingUnit jaltavanFloatingPrefab;
    public JaltavanPromoAnimationHelper jaltavanPromoAnimation;
    public JaltavanReviveAnimationHelper jaltavanReviveAnimaion;

    public Camera        canvasCamera;
    public GameObject    background;

    [System.NonSerialized] public Screen[] allScreens;

    public void init(IEnumerable<Screen> additionalScreens) {
      var screens = new List<Screen> {
        start,
        carSelect,
        levelSelect,
        worldSelect,
        play,
        levelFinished,
        loading,
        settings,
        revive
      };
      foreach (var screen in additionalScreens) {
        // The false argument keeps local layout rather than world position. Each extra screen goes
        // to sibling index 1, pushing earlier ones down: adding A and then B leaves B at 1 and A
        // at 2.
        screen.transform.SetParent(start.transform.parent, false);
        screen.transform.SetSiblingIndex(1);
        screens.Add(screen);
      }
      allScreens = screens.ToArray();
      // All screens, fixed and extra, begin hidden, so showing one is left to whoever uses
      // allScreens.
      foreach (var screen in allScreens) screen.gameObject.SetActive(false);
    }
  }
}
