/*
 * Runs an in-game rate-us prompt: a mascot appears in a small slot with two greeting bubbles, and
 * a click on it moves the mascot to a larger slot and starts a chain of modal dialogs. That chain
 * ends either by opening the store link or by collecting written feedback. Play time is summed
 * across sessions in a player preference and, together with a completed flag, decides whether show
 * may open the prompt. The config overload of init must deliver a non-empty rate link before show
 * does anything, because onCfgLoad builds the bubbles and click wiring that show and animateIn
 * use. hide slides the mascot out of the big slot if needed, then switches every piece off so the
 * next show starts from scratch.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens {
  public class RateUs : MonoBehaviour {
    [SerializeField] private GameObject mascot;
    [SerializeField] private Animator mascotAnimator;
    [SerializeField] private Transform mascotPosSmall;
    [SerializeField] private Transform mascotPosBig;
    [SerializeField] private RectTransform dialogPosSmall;

    private FloatingWindow mascotInfoWindow;
    private FloatingWindow mascotInfoWindow2;
    /// <summary>
    /// Last trigger sent through runMascotAnimation; it stays empty until the first dialog step
    /// runs.
    /// </summary>
    private string lastTrigger = "";

    private bool isActive;
    private bool inited;
    private bool cfgLoaded;
    private IConfig underlying;
    private GameConfigBase gameConfig;
    private GameObjectPool<DialogBinding> pool;

    /// <summary>
    /// Play time saved across sessions; Start rewrites it every 60 seconds.
    /// </summary>
    private PrefVal<Duration> totalTime;
    /// <summary>
    /// Saved total read at init; this session's Time.time is added on top of it rather than
    /// accumulated.
    /// </summary>
    private Duration beginTime;
    private Duration rateUsDelay;
    private PrefVal<bool> completed;

    private const float DELAY_BETWEEN_MASCOT_INFOS = 0.7f;
    private string rateUrl;

    private const string TOTAL_TIME = "total-time-v2";
    private const string RATE_US_COMPLETED = "rate-us-completed";

    private const string MASCOT_ANIM_TALK = "talk";
    private const string MASCOT_ANIM_JUMP = "jump";
    private const string MASCOT_ANIM_SCALE = "scale";
    private const string MASCOT_ANIM_EYES = "eyes";
    private const string MASCOT_ANIM_SAD = "sad";
    
    

    /// <summary>
    /// Start runs only once the object is active, so if init has already hidden it, the
    /// every-minute save of play time begins at the first show.
    /// </summary>
    public void Start() {
      init();
      ASync.EveryXSeconds(60, () => {
        totalTime.value = getTotalPlayTime();
        return true;
      });
    }

    /// <summary>
    /// Example: 10 minutes saved from earlier sessions and Time.time at 90 seconds give 11.5
    /// minutes.
    /// </summary>
    private Duration getTotalPlayTime() => beginTime + Duration.fromSeconds(Time.time);

    /// <summary>
    /// Idempotent; show, hide and both init paths call it first, so closeAction and both preference
    /// values exist before any dialog or check reads them.
    /// </summary>
    public void init() {
      if (inited) return;
      inited = true;
      closeAction = new ModalDialog.BA_Code(hide);
      totalTime = PrefVal.player.duration(TOTAL_TIME, new Duration(0));
      completed = PrefVal.player.boolean(RATE_US_COMPLETED, false);
      beginTime = totalTime.value;
      // The object is switched on only around the call that registers the eyes trigger every 8
      // seconds, then stays inactive until show turns it on.
      gameObject.SetActive(true);
      ASync.EveryXSeconds(8f, gameObject, () => {
        mascotAnimator.SetTrigger(MascotTriggers.eyes.ToString());
        return true;
      });
      gameObject.SetActive(false);
      mascot.setLayerRecursively(SRLayers.UI);
      mascot.SetActive(false);
    }

    /// <summary>
    /// pool is stored before the config arrives because onCfgLoad and every dialog draw their
    /// windows from it.
    /// </summary>
    public void init(Future<LORVARELConfig> lorvarelConfig, GameConfigBase gameConfig,
      GameObjectPool<DialogBinding> pool) {
      this.pool = pool;
      init();
      lorvarelConfig.onComplete(lorvarelCfg => {
        // Returning here leaves cfgLoaded false, which is what makes show refuse to open for the
        // rest of the session.
        if (string.IsNullOrEmpty(lorvarelCfg.links.rate)) return;
        // we don't show rate us screen if there is no rate url.
        rateUrl = lorvarelCfg.links.rate;
        this.gameConfig = gameConfig;
        this.underlying = lorvarelCfg.underlying;
        // Failures while building the config-dependent parts are logged here instead of escaping
        // the future's callback.
        foreach (var e in F.doTry(onCfgLoad).exception) {
          if (Log.isError) Log.error(e);
        }
      });
    }

    private void onCfgLoad() {
      cfgLoaded = true;
      rateUsDelay = gameConfig.rateUs.delayTime;
      mascotInfoWindow = makeMascotInfoWindow("Hello");
      mascotInfoWindow2 = makeMascotInfoWindow("Do you like this game?");

      mascotPosSmall.gameObject.EnsureComponent<UIEventsHack>();
      dialogPosSmall.gameObject.EnsureComponent<UIEventsHack>();

      // Clicks on the small mascot and on its bubble are merged into one stream. They advance only
      // while the small bubble is visible, and moveMascotToBig hides it, so repeat clicks are
      // ignored afterwards.
      mascotPosSmall.gameObject.uiClick().join(dialogPosSmall.gameObject.uiClick())
        .subscribe(_ => {
          if (dialogPosSmall.gameObject.activeSelf) {
            moveMascotToBig();
            askDoYouLike();
          }
        });

      gameObject.SetActive(false);
    }

    /// <summary>
    /// Anchors at 0 and 1 with a zero size delta stretch the window to exactly fill dialogPosSmall,
    /// so scaling that slot in animateIn scales the bubble too. Windows start hidden, and show
    /// decides which one appears.
    /// </summary>
    private FloatingWindow makeMascotInfoWindow(string text) {
      var window = FloatingWindow.create(text, pool, Vector2.zero);
      var windowGO = window.gameObject;
      var windowRT = windowGO.GetComponent<RectTransform>();
      windowRT.SetParent(dialogPosSmall, false);
      windowRT.anchorMin = Vector2.zero;
      windowRT.anchorMax = Vector2.one;
      windowRT.anchoredPosition = Vector2.zero;
      windowRT.sizeDelta = Vector2.zero;
      windowGO.SetActive(false);
      return window;
    }

    /// <summary>
    /// The small bubble is hidden on every call, but the slide runs only when the mascot is not yet
    /// in the big slot. The mascot moves 400 units left over 0.5 s, is reparented keeping its local
    /// coordinates, returns to local x 0 over 0.5 s, and then the remembered trigger fires again.
    /// </summary>
    private void moveMascotToBig() {
      dialogPosSmall.gameObject.SetActive(false);
      if (mascot.transform.parent != mascotPosBig) {
        DOTween.Sequence()
          .Append(mascot.transform.DOLocalMoveX(-400, 0.5f))
          .AppendCallback(() => mascot.transform.SetParent(mascotPosBig, false))
          .Append(mascot.transform.DOLocalMoveX(0, 0.5f))
          .AppendCallback(() => mascotAnimator.SetTrigger(lastTrigger));
      }
    }

    private void runMascotAnimation(string animation) {
      // Remembered so moveMascotToBig can replay it after reparenting, which may reset the animator's
      // state.
      lastTrigger = animation;
      mascotAnimator.SetTrigger(animation);
    }

    /// <summary>
    /// No leads to the feedback form and Yes leads to the store question; closeAction is also
    /// handed to the dialog.
    /// </summary>
    private void askDoYouLike() {
      runMascotAnimation(MASCOT_ANIM_TALK);
      ModalDialog.run("Do you like this game?", F.these(
        new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, new ModalDialog.BA_Code(showForm)),
        new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(askWannaRate))
      ), pool, closeAction, true);
    }

    /// <summary>
    /// The prompt counts as completed as soon as the player says they like the game, so answering
    /// No here still stops later automatic shows.
    /// </summary>
    private void askWannaRate() {
      dialogCompleted();
      runMascotAnimation(MASCOT_ANIM_JUMP);
      ModalDialog.run("Do you want to rate this game?", (F.these(
        new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, closeAction),
        new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(showStore))
      ))
      , pool, closeAction, true);
    }

    /// <summary>
    /// Reaching the form also marks the prompt completed, so closing it without submitting still
    /// suppresses later automatic shows.
    /// </summary>
    private void showForm() {
      dialogCompleted();
      runMascotAnimation(MASCOT_ANIM_SAD);
      ModalInputDialog.runInput("Where can we improve?",
        "Write all your thoughts here...",
        F.these(
          new ModalInputDialog.ButtonData(new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonColor.ORANGE),
            (string _) => closeAction),
          new ModalInputDialog.ButtonData(new ModalDialog.ButtonCommonData("Submit", ModalDialog.ButtonColor.GREEN),
            formText => new ModalDialog.BA_Code(() => sendForm(formText)))
        ),
        pool, closeAction, true);
    }

    /// <summary>
    /// The thank-you dialog follows one second after the store link is opened.
    /// </summary>
    private void showStore() {
      Application.OpenURL(rateUrl);
      ASync.WithDelay(1.0f, showSentRating);
    }

    private void createThanksDialog() {
      runMascotAnimation(MASCOT_ANIM_SCALE);
      ModalDialog.run("Thank you!",
        new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.GREEN, closeAction).thiz().t<ModalDialog.ButtonData>(),
        pool, closeAction, false);
    }

    /// <summary>
    /// Text that is empty after trimming is not uploaded, but the thank-you dialog still follows.
    /// The upload happens only when the underlying config has a rate-us-form-url entry, and the
    /// request is created without keeping a reference, so nothing here waits for it.
    /// </summary>
    private void sendForm(string text) {
      moveMascotToBig();
      dialogCompleted();
      text = text.Trim();
      if (text.Length > 0) {
        foreach (string formUrl in underlying.optString("rate-us-form-url")) {
          var form = new WWWForm();
          form.AddField("auth_key", "RATE_US_FORM_AUTH_KEY_PLACEHOLDER");
          form.AddField("client_id", ObroViaAnalytics.clientId.value);
          form.AddField("data", $"[{LORVARELSettings.appName}] {text}");
          // ReSharper disable once ObjectCreationAsStatement
          new WWW(formUrl, form);
        }
      }

      createThanksDialog();
    }

    private void showSentRating() {
      dialogCompleted();
      createThanksDialog();
    }

    private void dialogCompleted() => completed.value = true;


    // Call this to show custom rate us dialog
    public void show(bool forceShow = false) {
      // Checks run in this order: config loaded, prompt not already open and, unless forceShow is
      // set, enough total play time and no earlier completion.
      try {
        init();
        if (!cfgLoaded) {
          if (Log.isDebug) Log.rdebug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                                      "returning because config is not loaded yet.");
          return;
        }

        if (isActive) {
          if (Log.isDebug) Log.rdebug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                                      "returning because it is already active.");
          return;
        }

        // Example: with a 5-minute delay and 4 minutes played, the prompt stays closed; forceShow
        // skips both this check and the completed flag.
        if (!forceShow) {
          if (getTotalPlayTime() < rateUsDelay) return;
          if (completed.value) return;
        }

        isActive = true;

        gameObject.SetActive(true);
        // The local position is zeroed before SetParent with worldPositionStays false, so the
        // mascot lands at the origin of the small slot.
        mascot.transform.localPosition = Vector3.zero;
        mascot.transform.SetParent(mascotPosSmall, false);
        mascot.SetActive(true);
        dialogPosSmall.gameObject.SetActive(true);

        mascotInfoWindow.gameObject.SetActive(true);
        mascotInfoWindow2.gameObject.SetActive(false);

        animateIn();
      }
      catch (Exception e) {
        Log.error(e);
        hide();
      }
    }

    /// <summary>
    /// From makes the mascot slide in from local x -300 to its set position over 0.3 s. The bubble
    /// then bounces from scale 0 to 1 over 0.5 s, waits 0.7 s, swaps the greeting for the question
    /// and bounces in again from zero.
    /// </summary>
    private void animateIn() {
      dialogPosSmall.transform.localScale = Vector3.zero;

      DOTween.Sequence()
        .Append(mascot.transform.DOLocalMoveX(-300, 0.3f).From())
        .Append(dialogPosSmall.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce))
        .AppendInterval(DELAY_BETWEEN_MASCOT_INFOS)
        .AppendCallback(() => {
          mascotInfoWindow.gameObject.SetActive(false);
          mascotInfoWindow2.gameObject.SetActive(true);
          dialogPosSmall.transform.localScale = Vector3.zero;
        })
        .Append(DOTween.To(() => Vector3.zero, v => dialogPosSmall.transform.localScale = v, Vector3.one, 0.5f)
          .SetEase(Ease.OutBounce));
    }

    /// <summary>
    /// Does nothing unless the prompt is open. In the big slot, the mascot first slides 400 units
    /// left over 0.5 s and the reset follows on completion; otherwise the reset happens at once.
    /// </summary>
    public void hide() {
      try {
        init();
        if (!isActive) return;

        if (mascot.transform.parent == mascotPosBig) {
          mascot.transform.DOLocalMoveX(-400, 0.5f).OnComplete(() => hide2());
        }
        else {
          hide2();
        }
      }
      catch (Exception e) {
        Log.error(e);
      }
    }

    /// <summary>
    /// Clearing isActive lets the next show pass its already-open check.
    /// </summary>
    private void hide2() {
      isActive = false;
      mascot.SetActive(false);
      mascotInfoWindow.gameObject.SetActive(false);
      mascotInfoWindow2.gameObject.SetActive(false);

      dialogPosSmall.gameObject.SetActive(false);
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Created once in init; every Close or No button and every dialog call shares it, and running
    /// it calls hide.
    /// </summary>
    private ModalDialog.ButtonAction closeAction;
  }
}
