/*
 * A ScriptableObject holding achievement sprites; iconByType maps BACKFLIPS, FRONTFLIPS, STAR and
 * TIME to their sprites.
 */
using System;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Advanced {
  public class AchievementIcons : ScriptableObject {
    public Sprite backFlip;
    public Sprite frontFlip;
    public Sprite star;
    public Sprite time;
    public Sprite levelFinished;
    public Sprite perfect;

    public Sprite iconByType(WorldBinding.AchievementType type) {
      switch (type) {
        case WorldBinding.AchievementType.BACKFLIPS:
          return backFlip;
        case WorldBinding.AchievementType.FRONTFLIPS:
          return frontFlip;
        case WorldBinding.AchievementType.STAR:
          return star;
        case WorldBinding.AchievementType.TIME:
          return time;
        // Any other achievement type throws ArgumentOutOfRangeException.
        default:
          throw new ArgumentOutOfRangeException("type", type, null);
      }
    }
  }
}
