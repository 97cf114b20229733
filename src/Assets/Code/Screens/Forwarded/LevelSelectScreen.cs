/*
 * Holds the level select panel and a mission popup, and reports a level start for every level
 * button click.
 */
using AdvancedInspector;
using Assets.Code.Models;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded
{
  [AdvancedInspector(true)]
  public class LevelSelectScreen : ForwardedScreen
  {
    [SerializeField] public LevelSelectPanelBase levelSelectPanel;
    [SerializeField] public Endless.MissionPopupLevelSelect missionPopupLevelSelect;

    /// <summary>
    /// Virtual so that a subclass can start levels from another stream.
    /// </summary>
    public virtual Observable<LevelId> levelStart => levelSelectPanel.levelButtonClick;
  }
}
