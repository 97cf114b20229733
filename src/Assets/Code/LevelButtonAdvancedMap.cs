/*
 * Map-style variant in which the four star images show on every unlocked level and hide on locked
 * ones. Each star uses the active sprite when earned and the inactive sprite otherwise. The
 * background sprite is chosen per block of levels, with a separate sprite for locked levels.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  class LevelButtonAdvancedMap : LevelButton {
    public Image star1, star2, star3, specialStar;
    public Sprite activeNormal, inactive, activeSpecial;
    public Sprite inactiveBack;
    public Sprite[] backgrounds;
    public int levelsPerWorld;

    public override void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);

      var achievements = world.getCompletedAchievements(levelId);
      var canPlay = world.canPlayLevel(levelId);

      setStar(star1, activeNormal, achievements._1, canPlay);
      setStar(star2, activeNormal, achievements._2, canPlay);
      setStar(star3, activeNormal, achievements._3, canPlay);
      setStar(specialStar, activeSpecial, achievements._4, canPlay);

      label.gameObject.SetActive(canPlay);
      if (lockImage)
        lockImage.gameObject.SetActive(!canPlay);

      // Uses one background per levelsPerWorld levels, clamped to the array; with 10 per world, id
      // 23 picks index 2, and ids past the end reuse the last sprite.
      var backgroundIndex =
        Mathf.Clamp(levelId.value / levelsPerWorld, 0, backgrounds.Length - 1);
      var levelBackground = backgrounds[backgroundIndex];
      background.sprite = canPlay ? levelBackground : inactiveBack;
    }

    void setStar(Image image, Sprite active, bool got, bool levelUnlocked) {
      image.gameObject.SetActive(levelUnlocked);
      image.sprite = got ? active : inactive;
    }
  }
}
