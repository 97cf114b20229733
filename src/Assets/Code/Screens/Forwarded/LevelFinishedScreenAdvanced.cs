/*
 * Fills in the advanced level-finished screen: star reveals, achievement checkmarks, run time
 * against best time, a new-record badge and the level labels. `refresh` plans a reveal timeline in
 * units of `DELAY_BETWEEN_STARS`. Each newly earned star, and a new record, takes the next slot in
 * `starDelay`. The interstitial and buttons come after the last slot on a win, or at once on a
 * loss.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
public class LevelFinishedScreenAdvanced : LevelFinishedScreenBase {

  [SerializeField] private StarWithParticlesBinding star1, star2, star3, specialStar;
  [SerializeField] private AchievementInfoEndLevelBinding achievement1, achievement2, achievement3;
  [SerializeField] private Text timeText, bestTime, levelLabel, levelFailed;
  [SerializeField] private Image newRecord;
  private int starDelay;
  private Sequence newRecordTween;

  protected override void init() {
    base.init();
    achievement3.text.text = "Perfect Run";
    // The badge sequence starts paused and is never auto-killed, so `Restart` can replay it on
    // every refresh.
    newRecordTween = DOTween.Sequence().Pause().SetAutoKill(false);
    newRecordTween.AppendCallback(() => newRecord.gameObject.SetActive(true));
    // Over one star interval, the badge shrinks from 5x to normal size while fading in from
    // transparent.
    newRecordTween.Insert(0, newRecord.transform.DOScale(1, DELAY_BETWEEN_STARS).ChangeStartValue(Vector3.one * 5).SetEase(Ease.InQuint));
    newRecordTween.Insert(0, newRecord.DOFade(1, DELAY_BETWEEN_STARS).ChangeStartValue(new Color(0, 0, 0, 0)).SetEase(Ease.Linear));
  }

  private const float DELAY_BETWEEN_STARS = 0.4f;
  private const float DELAY_AFTER_LAST_STAR = 1.5f;
  private const float NEW_RECORD_DELAY = 1f;

  protected override ScreenEvent onHomeClicked { get { return ScreenEventHomeClicked.instance; } }

  public override void refresh(
    LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
    Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl,
    Option<uint> nextWorldUnlocked,
    Action<bool, bool> onExit
  ) {
    base.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);

    foreach(var result in advancedResult) {
      // Reveal slots start at 1, so the first new star appears after 0.4 s.
      starDelay = 1;
      doStarStuff(result.star1, star1);
      doStarStuff(result.star2, star2);
      doStarStuff(result.star3, star3);
      doStarStuff(result.specialStar, specialStar);

      var achievements = world.binding.getAchievements(levelId);
      achievement1.text.text = achievements.achievement1.description();
      achievement2.text.text = achievements.achievement2.description();
      // Achievement 1 maps to star 2, achievement 2 to star 3, and the perfect run to the special
      // star.
      setCheckmarks(achievement1, result.star2);
      setCheckmarks(achievement2, result.star3);
      setCheckmarks(achievement3, result.specialStar);
      achievement1.setIconAchievement(achievements.achievement1.type);
      achievement2.setIconAchievement(achievements.achievement2.type);
      achievement3.setIconPerfect();

      timeText.text = timeFormat(data.time, true);
      bestTime.text = "BEST " + timeFormat(world.bestTime(levelId), true);

      // Hidden first so that a badge from an earlier run stays off unless this run set a record.
      newRecord.gameObject.SetActive(false);
      if (result.newRecord) {
        // For example, if two new stars leave `starDelay` at 3, the badge plays at 3×0.4+1 = 2.2
        // s.
        ASync.WithDelay(starDelay * DELAY_BETWEEN_STARS + NEW_RECORD_DELAY, () => newRecordTween.Restart(true));
        starDelay++;
      }
    }

    var levelNumber = (LevelNumber) levelId;
    levelLabel.text = $"Level {levelNumber.value}";
    levelFailed.text = $"Level {levelNumber.value} Failed";

    // Reveal the screen.
    if (data.won) {
      // Continuing that case, `starDelay` is 4 after the badge, so the buttons appear at 4×0.4+1.5
      // = 3.1 s.
      ASync.WithDelay(starDelay*DELAY_BETWEEN_STARS + DELAY_AFTER_LAST_STAR, showInterstitialAndButtons);
    }
    else {
      showInterstitialAndButtons();
    }
  }

  /// <summary>
  /// Shows at most one check: the active one for `GOT_NOW`, the earlier one for `GOT_BEFORE`, and
  /// neither otherwise.
  /// </summary>
  private static void setCheckmarks(AchievementInfoEndLevelBinding view, AdvancedLevelResult.StarState starState) {
    view.checkActive.SetActive(starState == AdvancedLevelResult.StarState.GOT_NOW);
    view.checkGotPreviously.SetActive(starState == AdvancedLevelResult.StarState.GOT_BEFORE);
  }

  public static string timeFormat(float floatTime, bool milliseconds) {
    // Works in whole tenths of a second. For example, 75.36 s becomes 754, shown as "1:15.4".
    var time = Mathf.RoundToInt((floatTime) * 10);
    // Even without the fraction, the tenths rounding applies, so 59.96 s shows as "1:00".
    var ms = milliseconds ? $".{time % 10:D1}" : "";
    return $"{time / 10 / 60}:{time / 10 % 60:D2}{ms}";
  }

  private void doStarStuff(
    AdvancedLevelResult.StarState starState, StarWithParticlesBinding star
  ) {
    // Stars earned in earlier runs appear at once. New ones start hidden and animate in their own
    // slot.
    star.setActive(starState == AdvancedLevelResult.StarState.GOT_BEFORE);
    if (starState == AdvancedLevelResult.StarState.GOT_NOW) {
      // Each new star takes the current slot and then advances it, so star reveals are spaced 0.4
      // s apart in order.
      ASync.WithDelay(starDelay++ * DELAY_BETWEEN_STARS, star.animate);
    }
  }
}
}
