/*
 * Shared base for level-select panels. Subclasses fill buttons, clicks are pushed to
 * levelButtonClick, and every enable rebinds each button to the world with its index as its
 * LevelId. initMission first clears all mission labels. Then, if a mission is present and is
 * either tied to a level or of type CompleteHighestLevel, it asks for each button whether the
 * mission targets that world level.
 */
using System.Collections.Generic;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.Models;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.ScreenElements {
  public abstract class LevelSelectPanelBase : UIBehaviour, IScreenElement {
    [SerializeField] WorldModel world;

    protected readonly List<LevelButton> buttons = new List<LevelButton>();
    protected readonly Subject<LevelId> _levelButtonClick = new Subject<LevelId>();
    public Observable<LevelId> levelButtonClick => _levelButtonClick;

    public void init(WorldModel world) {
      this.world = world;
    }

    public void initMission(Option<MissionDataWithDesc> missionOpt, WorldLevelId highestLevel) {
      // reset
      foreach (var b in buttons) b.setMissionLabelActive(false);

      foreach (var missionWithDesc in missionOpt) {
        if (missionWithDesc.data.missionLevel.isDefined || missionWithDesc.data.type == MissionType.CompleteHighestLevel) {
          // Button index i is used as the level number within world.worldNr, so buttons must be
          // kept in level order.
          for (int i = 0; i < buttons.Count; i++) {
            var missionActive = missionWithDesc.isMissionForWorldLevel(
              WorldLevelId.convertNrToWorldLevelId(world.worldNr, (uint) i), 
              highestLevel
            );
            buttons[i].setMissionLabelActive(missionActive);
          }
        }
      }
    }

    protected override void OnEnable() {
      refresh();
    }

    protected void refresh() {
      for (int i = 0; i < buttons.Count; i++) {
        buttons[i].setWorld(world, new LevelId(i));
      }
    }
  }
}
