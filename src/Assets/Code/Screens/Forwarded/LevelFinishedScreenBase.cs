/*
 * Drives the end-of-level screen for both outcomes. refresh shows the won or lost panel and hides
 * the buttons; subclasses later call showButtons or showInterstitialAndButtons to reveal them with
 * a scale-in animation. init turns the button clicks and the R key into screen events on
 * eventStream and also sends analytics reports. Ad requests go out through two observables that
 * outside code subscribes to. For the incentivized ad, a promise is handed to the subscriber, and
 * completing it resolves the future returned to the subclass.
 */
using System;
using AdvancedInspector;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Forwarded {
  public abstract class LevelFinishedScreenBase : ForwardedScreen {
    #region Inspector fields

    /// <summary>
    /// FormerlySerializedAs keeps values that were saved under the old field names when the screen
    /// is loaded.
    /// </summary>
    [SerializeField, FormerlySerializedAs("restart")]
    protected UIClickForwarder restartOnWin;

    [SerializeField, FormerlySerializedAs("restart2")]
    protected UIClickForwarder restartOnLose;

    [SerializeField, FormerlySerializedAs("home")]
    protected UIClickForwarder homeOnWin;

    [SerializeField, FormerlySerializedAs("home2")]
    protected UIClickForwarder homeOnLose;

    [SerializeField]
    protected UIClickForwarder next;

    /// <summary>
    /// May be left unassigned; the Option properties below wrap these fields, and every use
    /// iterates them with foreach.
    /// </summary>
    [Group("Optional"), SerializeField]
    private SinusoidScale _playButtonSinScale;
    [Group("Optional"), SerializeField]
    private SinusoidScale _restart2ButtonSinScale;

    [SerializeField] private GameObject wonGO;
    [SerializeField] private GameObject lostGO;
    #endregion

    protected abstract ScreenEvent onHomeClicked { get; }

    #region Animation
    private Option<SinusoidScale> playButtonSinScale => F.opt(_playButtonSinScale);
    private Option<SinusoidScale> restart2ButtonSinScale => F.opt(_restart2ButtonSinScale);
    #endregion

    protected Subject<Unit> _showInterstitial = new Subject<Unit>();
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> showInterstitial => _showInterstitial;

    protected Subject<Promise<Option<Future<bool>>>> _showIncentivized = new Subject<Promise<Option<Future<bool>>>>();
    public com.beltelor.TLPLib.Reactive.IObservable<Promise<Option<Future<bool>>>> showIncentivized => _showIncentivized;

    /// <summary>
    /// Seconds per scale step. The win chain runs three steps one after another, so with the
    /// default its last button settles after about 0.75 s.
    /// </summary>
    protected float buttonAnimInDuration = 0.25f;

    protected override void init() {
      base.init();
      // Polled every frame, so pressing R restarts just like either restart button.
      var keyPress = Observable.everyFrame.filter(_ => Input.GetKeyDown(KeyCode.R));
      restartOnWin
      .onClick
      .joinDiscard(restartOnLose.onClick)
      .joinDiscard(keyPress)
      .subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
      next.onClick.subscribe(delegate { analytics.report(AE_FirstRace.Action.ClearedNext, true); eventStream.push(ScreenEventNextLevelClicked.instance); } );
      // homeOnWin also has its own analytics subscription below, so a click on it both reports and
      // pushes onHomeClicked.
      homeOnWin.onClick.join(homeOnLose.onClick).subscribe(_ => eventStream.push(onHomeClicked));
      homeOnWin.onClick.subscribe(_ => analytics.report(AE_FirstRace.Action.ClearedHome, true));
      restartOnWin.onClick.subscribe(_ => analytics.report(AE_FirstRace.Action.ClearedRetry, true));
    }

    /// <summary>
    /// The base version only switches panels and hides the buttons; overrides decide when to call
    /// showButtons.
    /// </summary>
    public virtual void refresh(
      LevelId levelId, LevelCompletedData data, 
      Option<AdvancedLevelResult> advancedResult, 
      Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl,
      Option<uint> nextWorldUnlocked,
      Action<bool, bool> onExit
    ) {
      wonGO.SetActive(data.won);
      lostGO.SetActive(!data.won);
      setButtonsActive(false);
    }
    #region Ads

    protected void showInterstitialAndButtons() {
      showInterstitialAd();
      showButtons();
    }

    protected void showInterstitialAd() => _showInterstitial.push(F.unit);

    protected void showButtons() {
      // UnityEngine.Object overrides Equals, so this is true once the component is destroyed, and
      // a late call then does nothing.
      if (Equals(null)) { return; }
      setButtonsActive(true);
    }

    protected Future<Option<Future<bool>>> showIncentivizedAd() {
      // Subscribers receive the promise p; the returned future completes only when one of them
      // completes p.
      return Future.a<Option<Future<bool>>>(p => _showIncentivized.push(p));
    }

    #endregion


    private void setButtonsActive(bool active) {
      homeOnWin.gameObject.SetActive(active);
      homeOnLose.gameObject.SetActive(active);
      restartOnWin.gameObject.SetActive(active);
      restartOnLose.gameObject.SetActive(active);
      next.gameObject.SetActive(active);
      // Pulses are stopped before the buttons scale in and are turned back on only when their
      // chain finishes.
      foreach (var play in playButtonSinScale) play.enabled = false;
      foreach (var play in restart2ButtonSinScale) play.enabled = false;
      if (active) {
        // The buttons start at zero scale so the tweens grow them from nothing.
        homeOnWin.transform.localScale = Vector3.zero;
        homeOnLose.transform.localScale = Vector3.zero;
        restartOnWin.transform.localScale = Vector3.zero;
        restartOnLose.transform.localScale = Vector3.zero;
        next.transform.localScale = Vector3.zero;

        // Win chain: home, then restart, then next, each starting in the previous OnComplete; next
        // keeps the default ease.
        homeOnWin.transform
          .DOScale(Vector3.one, buttonAnimInDuration)
          .SetEase(Ease.InOutElastic)
          .OnComplete(() => {
            restartOnWin.transform
              .DOScale(Vector3.one, buttonAnimInDuration)
              .SetEase(Ease.InOutElastic)
              .OnComplete(() => {
                next.transform
                  .DOScale(Vector3.one, buttonAnimInDuration)
                  .OnComplete(() => {
                    foreach (var play in playButtonSinScale) play.enabled = true;
                  })
                  .Play();
              })
              .Play();
          })
          .Play();
        // The lose chain starts at the same time as the win chain: home, then restart, then the
        // restart2 pulse.
        homeOnLose.transform
          .DOScale(Vector3.one, buttonAnimInDuration)
          .SetEase(Ease.InOutElastic)
          .OnComplete(() => {
            restartOnLose.transform
              .DOScale(Vector3.one, buttonAnimInDuration)
              .SetEase(Ease.InOutElastic)
              .OnComplete(() => {
                foreach (var play in restart2ButtonSinScale) play.enabled = true;
              })
              .Play();
          })
          .Play();
      }
    }
  }
}
