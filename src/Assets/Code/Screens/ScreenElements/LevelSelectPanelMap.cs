/*
 * Adds a button template and a list of button positions to the base panel; it has no methods of
 * its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelMap : LevelSelectPanelBase, IScreenElement {
    public LevelButton button;
    public List<RectTransform> buttonPositions;
  }
}
