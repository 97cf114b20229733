/*
 * Event carrying the selected mission's data, created anew for each selection.
 */
using Assets.Code.Endless;

namespace Assets.Code.Screens.Events {
  public class ScreenEventMissionLevelSelect : ScreenEventSimple {
    public readonly MissionDataWithDesc data;

    public ScreenEventMissionLevelSelect(MissionDataWithDesc data) {
      this.data = data;
    }
  }
}
