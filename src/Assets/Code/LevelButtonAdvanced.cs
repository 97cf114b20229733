/*
 * Variant that also shows up to four stars from the world's completed achievements, each star
 * visible only when earned. The lock image and background are null-checked before use, and for
 * locked levels the background component is disabled rather than hidden.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Assets.Code {
  class LevelButtonAdvanced : LevelButton {
    public Image star1, star2, star3, specialStar;

    public override void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);

      var achievements = world.getCompletedAchievements(levelId);
      setStar(star1, achievements._1);
      setStar(star2, achievements._2);
      setStar(star3, achievements._3);
      setStar(specialStar, achievements._4);

      var canPlay = world.canPlayLevel(levelId);

      label.gameObject.SetActive(canPlay);
      if (lockImage)
        lockImage.gameObject.SetActive(!canPlay);
      if (background)
        background.enabled = canPlay;
    }

    static void setStar(Image image, bool got) {
      image.gameObject.SetActive(got);
    }
  }
}
