/*
 * Shows the fog blocks whose inclusive level range contains the completed-level value, and sets
 * the scroll content width from each block that is shown. If several blocks match, the last one in
 * the array decides the width; if none matches, the width stays as it was. Blocks without an
 * object still take part in choosing the width.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using Assets.Code.Models;

namespace Assets.Code.Screens.ScreenElements {
  class AdvancedMapFog : MonoBehaviour, IScreenElement {
    [Serializable] public class FogBlockData {
      public GameObject go;
      public int minLevel;
      public int maxLevel;
      public int scrollWidth;
    }
    public FogBlockData[] blockDatas;
    public RectTransform scrollContent;

    public void init(WorldModel world) {
      world.levelsCompleted.subscribeWhileAlive(this, level => {
        foreach (var data in blockDatas) {
          bool active = level >= data.minLevel && level <= data.maxLevel;
          if (data.go) data.go.SetActive(active);

          // Setting the scroll content width for scrolling to last completed level
          if (active) {
            scrollContent.sizeDelta = new Vector2(data.scrollWidth, scrollContent.sizeDelta.y);
          }
        }
      });
    }
  }
}
