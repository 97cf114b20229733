using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The level select's panel of a level: its name, its two achievements and the perfect run, each
  /// checked once earned, and the buttons to play it or to close the panel.
  /// </summary>
  public class LevelInfoPanelBinding : MonoBehaviour {
    public GameObject playButton, closeButton;
    [SerializeField] Text levelLabel;
    [SerializeField] AchievementInfoBinding achievement1, achievement2, perfectRun;

    public void setLevel(LevelId levelId, WorldModel world) {
      levelLabel.text = world.getLevelLabel(levelId);
      var achievements = world.binding.getAchievements(levelId);
      var completed = world.getCompletedAchievements(levelId);
      setAchievement(achievement1, achievements.achievement1, completed._2);
      setAchievement(achievement2, achievements.achievement2, completed._3);
      perfectRun.text.text = "Perfect Run";
      perfectRun.setIconPerfect();
      perfectRun.checkActive.SetActive(completed._4);
    }

    static void setAchievement(AchievementInfoBinding view, WorldBinding.Achievement achievement, bool completed) {
      view.text.text = achievement.description();
      view.setIconAchievement(achievement.type);
      view.checkActive.SetActive(completed);
    }
  }
}
