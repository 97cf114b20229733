/*
 * Drives the in-level HUD for a car. init wires the car's and play screen's reactive streams to
 * flip, wheelie, head-hit and star animations and sounds, to the tilt indicator and to the
 * achievement rows, then starts a coroutine that rewrites the timer every frame.
 * fixedUpdateControls merges on-screen buttons, keyboard keys and, when the accelerometer setting
 * is on, device tilt into one CarInput. The pause button and the back key toggle a two-state pause
 * that shows the panel and switches the stopTime multiplier. init must run first, since the
 * handlers and refreshAchievements read the car, play screen and achievements it stores.
 */
using System;
using System.Collections;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using DG.Tweening;
using TypeSafe;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Sounds;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Screens.PlayUI {
  public class AdvancedPlayUI : PlayUI {
    public GameObject tiltControlsParent, keyControlsParent;

    public GameObject tiltBar;
    public RectTransform tiltIndicator;
    public float tiltIndicatorMaxOffset;
    public Text text;
    public DOTweenAnimation wheelieAnim;

    public BackflipEffectBinding backFlipAnim;
    public BackflipEffectBinding frontFlipAnim;
    public BackflipEffectBinding headCrashAnim;
    public BackflipEffectBinding starFoundAnim;

    public GameObject perfectRun;

    public GameObject pauseButton;
    public GameObject pausePanel;
    public GameObject pausePanelResume;
    public GameObject pausePanelRestart;
    public GameObject pausePanelHome;
    public Text timer;

    public UIDownUp leftButton;
    public UIDownUp rightButton;
    public UIDownUp leftButton2;
    public UIDownUp rightButton2;
    /// <summary>
    /// Slots are used by index: 0 for level completion, 1 and 2 for the two achievements and 3 for
    /// a perfect run, so at least four are needed.
    /// </summary>
    public SmallStarBinding[] stars;
    public AchievementInfoBinding achievement1;
    public AchievementInfoBinding achievement2;

    public SoundInfo headHitFirst;
    public SoundInfo headHitOther;
    public SoundInfo backFlipSound;
    public SoundInfo frontFlipSound;
    public SoundInfo starCollectSound;
    public SoundInfo wheelieSound;

    public float headHitSoundDelay;

    PauseState pauseState = PauseState.PLAYING;
    /// <summary>
    /// Built inactive; pause and resume toggle its active flag, and nothing else in this class
    /// touches it.
    /// </summary>
    TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0, false);

    /// <summary>
    /// Set from the accelerometer setting; when true, fixedUpdateControls discards the tilt that
    /// the base class computed.
    /// </summary>
    bool useAccelerometer;
    PlayScreen playScreen;
    AdvancedCar car;

    WorldBinding.LevelAchievements achievements;

    public void init(PlayScreen playScreen, AdvancedCar car, WorldBinding.LevelAchievements achievements) {
      this.playScreen = playScreen;
      this.car = car;
      this.achievements = achievements;
      car.flipPerformed.subscribe(t => {
        bool backflip = t._1;
        int completedFlips = t._2;
        if (backflip) {
          backFlipAnim.runAnimations();
          playSoundIfExists(backFlipSound);
        } else {
          frontFlipAnim.runAnimations();
          playSoundIfExists(frontFlipSound);
        }
      });

      // All stars start hidden; completedLevel, the perfect-run stream and refreshAchievements
      // turn them back on.
      foreach (var star in stars) {
        star.setActive(false);
      }

      car.wheelieState.subscribe(state => {
        if (state == AdvancedCar.WheelieState.BACK || state == AdvancedCar.WheelieState.FRONT) {
          wheelieAnim.gameObject.SetActive(true);
          wheelieAnim.DORestart();
          playSoundIfExists(wheelieSound);
        } else {
          wheelieAnim.gameObject.SetActive(false);
        }
      });
      // Losing a perfect run hides its marker and star 3, then plays the crash animation with the
      // first-hit sound; later hits are handled by the headHit stream below.
      car.perfectRun.subscribe(val => {
        perfectRun.SetActive(val);
        stars[3].setActive(val);
        if (!val) {
          headCrashAnim.runAnimations();
          playSoundIfExists(headHitFirst);
        }
      });
      playScreen.achievementStars.subscribeWhileAlive(this, starCount => {
        if (starCount > 0) {
          starFoundAnim.runAnimations();
          playSoundIfExists(starCollectSound);
        }
      });

      // Captured by the handler below to throttle the sound. Starting at float.MinValue lets the
      // first hit always play, and later hits need more than headHitSoundDelay seconds since the
      // last one that played: with a delay of 0.5, hits at 10.0, 10.3 and 10.6 play only at 10.0
      // and 10.6.
      float lastHeadHit = float.MinValue;
      car.headHit.subscribeWhileAlive(this, _ => {
        if (Time.time - lastHeadHit > headHitSoundDelay) {
          playSoundIfExists(headHitOther);
          lastHeadHit = Time.time;
        }
      });
      car.tilt.subscribeWhileAlive(this, setTilt);
      Settings.accelerometerControls.subscribeWhileAlive(this, setAccelerometer);
      // Any change to the flip counts or to the found stars redraws both achievement rows.
      car.backflips.subscribeWhileAlive(this, _ => refreshAchievements());
      car.frontflips.subscribeWhileAlive(this, _ => refreshAchievements());
      playScreen.achievementStars.subscribeWhileAlive(this, _ => refreshAchievements());

      // The panel starts hidden to match the initial PLAYING state.
      pausePanel.gameObject.SetActive(false);
      pauseButton.uiClick().subscribe(_ => togglePause());
      pausePanelResume.uiClick().subscribe(_ => resume());
      pausePanelHome.uiClick().subscribe(_ => resume());
      pausePanelRestart.uiClick().subscribe(_ => resume());

      StartCoroutine(ticker());
    }

    static void playSoundIfExists(SoundInfo sound) {
      if (sound) sound.play();
    }

    void refreshAchievements() {
      refreshAchievement(achievements.achievement1, stars[1], achievement1);
      refreshAchievement(achievements.achievement2, stars[2], achievement2);
    }

    /// <summary>
    /// Decides whether one achievement is met and what its row shows, then sets the text, icon,
    /// check mark and star, hiding the text once the goal is met. TIME only counts after
    /// completedLevel and truncates the time, so 30.9 s meets a 30 s goal. STAR leaves the text
    /// empty. An unknown type throws.
    /// </summary>
    void refreshAchievement(WorldBinding.Achievement achievement, SmallStarBinding star, AchievementInfoBinding view) {
      bool completed = false;
      String text = "";
      switch (achievement.type) {
        case WorldBinding.AchievementType.TIME:
          if (levelCompleted) {
            completed = (int) levelTime <= achievement.value;
          }
          text = LevelFinishedScreenAdvanced.timeFormat(achievement.value, false);
          break;
        case WorldBinding.AchievementType.STAR:
          completed = playScreen.achievementStars.value >= 1;
          break;
        case WorldBinding.AchievementType.BACKFLIPS:
          completed = car.backflips.value >= achievement.value;
          text = $"{car.backflips.value}/{achievement.value}";
          break;
        case WorldBinding.AchievementType.FRONTFLIPS:
          completed = car.frontflips.value >= achievement.value;
          text = $"{car.frontflips.value}/{achievement.value}";
          break;
        default: throw new ArgumentOutOfRangeException();
      }

      view.text.text = text;
      view.setIconAchievement(achievement.type);
      view.text.enabled = !completed;
      view.checkActive.SetActive(completed);
      star.setActive(completed);
    }

    bool levelCompleted = false;
    float levelTime = 0;
    /// <summary>
    /// Called when the level ends: stores the time that TIME achievements compare against, lights
    /// star 0 and redraws the rows.
    /// </summary>
    public override void completedLevel(float time) {
      levelCompleted = true;
      levelTime = time;
      stars[0].setActive(true);
      refreshAchievements();
    }

    /// <summary>
    /// Loops until the component's coroutines stop, formatting the play screen's elapsed time once
    /// per frame.
    /// </summary>
    IEnumerator ticker() {
      while (true) {
        timer.text = LevelFinishedScreenAdvanced.timeFormat(playScreen.getLevelPlayTime(), true);
        yield return null;
      }
    }

    /// <summary>
    /// Guarded by pauseState, so a second pause while already paused does nothing; resume mirrors
    /// this.
    /// </summary>
    void pause() {
      if (pauseState == PauseState.PLAYING) {
        pauseState = PauseState.PAUSED;
        stopTime.active = true;
        pausePanel.gameObject.SetActive(true);
      }
    }

    void resume() {
      if (pauseState == PauseState.PAUSED) {
        pauseState = PauseState.PLAYING;
        stopTime.active = false;
        pausePanel.gameObject.SetActive(false);
      }
    }

    void setAccelerometer(bool val) {
      useAccelerometer = val;
      tiltControlsParent.SetActive(val);
      keyControlsParent.SetActive(!val);
    }

    public override PlayScreen.CarInput fixedUpdateControls() {
      // Handle tilt using base class's fixedUpdateControls()
      PlayScreen.CarInput input = base.fixedUpdateControls();

      bool forward = false;
      bool back = false;
      float tilt = input.tilt;

      // Device tilt replaces the base value; an x reading of 0.25 gives a tilt of -0.5.
      if (useAccelerometer) {
        // apply accelerometer horizontal force to tilt
        // unit of acceleration on x axis is in G forces so 0.5 would be 50% gravity
        // we scale that up by 2
        tilt = -Input.acceleration.x * 2;
      }

      // Either right button, Up or Space drives forward, and either left button or Down goes back;
      // both flags can be true at once.
      forward = goForwardTouching();
      forward |= Input.GetKey(KeyCode.UpArrow);
      forward |= Input.GetKey(KeyCode.Space);
      back = goBackTouching();
      back |= Input.GetKey(KeyCode.DownArrow);

      return new PlayScreen.CarInput(forward, back, tilt);
    }

    bool goForwardTouching() {
      return rightButton.isDown || rightButton2.isDown;
    }

    bool goBackTouching() {
      // Go back while button press
      return leftButton.isDown || leftButton2.isDown;
    }

    Sequence textTween(GameObject flipText, DOTweenAnimation flipAnim) {
      flipText.SetActive(true);
      flipText.SetActive(false);

      return DOTween.Sequence()
        .Pause()
        .SetAutoKill(false)
        .AppendCallback(() => flipText.SetActive(true))
        .Append(flipAnim.tween)
        .AppendInterval(2)
        .AppendCallback(() => flipText.SetActive(false));
    }

    /// <summary>
    /// Eases the indicator toward -tilt * tiltIndicatorMaxOffset instead of jumping there. At 60
    /// fps the factor is about 7/60 ≈ 0.12, so each call covers roughly 12% of the remaining gap.
    /// Mathf.Lerp clamps the factor to 1 on frames longer than 1/7 s.
    /// </summary>
    public void setTilt(float tilt) {
      Vector2 pos = tiltIndicator.anchoredPosition;
      pos.x = Mathf.Lerp(pos.x, -tilt * tiltIndicatorMaxOffset, Time.deltaTime * 7);
      tiltIndicator.anchoredPosition = pos;
    }

    /// <summary>
    /// The back key opens or closes the pause panel, and this always returns true.
    /// </summary>
    public override bool handleBack() {
      togglePause();
      return true;
    }

    void togglePause() {
      if (pauseState == PauseState.PAUSED) {
        resume();
      } else if (pauseState == PauseState.PLAYING) {
        pause();
      }
    }
  }
}
