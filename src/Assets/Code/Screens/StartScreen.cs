/*
 * Drives the home screen. It swaps in a replacement logo once its texture arrives and wires the TV
 * icon to open its view. It slides the main elements in one frame after init and can replay that.
 * enable and disable report opening and abandonment to analytics. enable reveals the TV icon on
 * later sessions of the day, and disable cancels the abandonment subscription that enable made.
 */
using System;
using Assets.Code.Init;
using Assets.Code.UI;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class StartScreen : Screen {
    public UIClickForwarder start;

    #region Replaced Textures
    [SerializeField] GameObject playButton;
    [SerializeField] GameObject banner;
    [SerializeField] GameObject kidsRace;
    [SerializeField] GameObject tire;
    [SerializeField] GameObject jaltavanTv;
    [SerializeField] GameObject particleSystem;
    [SerializeField] Image logo;
    [SerializeField] Image ggLogo;


    #endregion

    /// <summary>
    /// Kept as a field so resetAnimations can replay the same intro tweens.
    /// </summary>
    Action animate;

    public void init(
      Option<RateUs> rateUs, Future<LORVARELConfig> tlpConfig, Option<LogoUIBinding> logoUiPrefab,
      Sprite playIcon, Future<Texture2D> mainLogoTextureReplacement
    ) {
      // The replacement logo stays hidden, and the default one visible, until the texture future
      // completes.
      ggLogo.gameObject.SetActive(false);
      mainLogoTextureReplacement.onComplete((Texture2D texture) => {
        logo.enabled = false;
        ggLogo.gameObject.SetActive(true);
        ggLogo.replaceSpriteTexture(texture);
      });

      #region JALTAVAN TV

      jaltavanTv.gameObject.SetActive(false);
      jaltavanTv.uiClick().subscribe(_ => {
        JaltavanView.show(analytics);
      });

      #endregion

      // Deferred one frame; From() makes each element tween from the given offset back to its
      // laid-out position. Delays of 0.2, 0.5 and 0.7 seconds stagger the banner, the play button
      // and the rest.
      animate = () => ASync.NextFrame(() => {
        banner.transform.DOLocalMoveY(-1000,1f).From().SetDelay(.2f).SetEase(Ease.OutBounce);
        playButton.transform.DOLocalMoveY(-1000,1f).From().SetDelay(.5f).SetEase(Ease.OutBounce);
        kidsRace.transform.DOLocalMoveX(-1700,1f).From().SetDelay(.7f).SetEase(Ease.OutBounce);
        tire.transform.DOLocalMoveX(-1700,1f).From().SetDelay(.7f).SetEase(Ease.OutBounce);
        particleSystem.transform.DOLocalMoveX(-1700,1f).From().SetDelay(.7f).SetEase(Ease.OutBounce);
      });
      animate();
    }

    /// <summary>
    /// Opens the link before reporting the click to analytics.
    /// </summary>
    static void openUrl(string url, LORVARELAnalytics analytics) {
      Application.OpenURL(url);
      analytics.report(new AE_LinkClicked(url));
    }

    public void resetAnimations(){
      animate ();
    }

    /// <summary>
    /// Starts as an empty subscription, so disable can unsubscribe even if enable never ran.
    /// </summary>
    ISubscription abandonedSubscription = Subscription.empty;
    public override void enable(IScreenChangeIntent intent) {
      base.enable(intent);
      analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.Opened));
      abandonedSubscription = DrasatorAnalytics.onAppAbandoned.subscribe(_ =>
        analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.AppAbandoned))
      );
      // Shown from the second session of the day on; the first session (value 1) keeps the icon
      // hidden.
      if (DrasatorPrefs.instance.sessionNumberOfDay > 1) {
        jaltavanTv.gameObject.SetActive(true);
        analytics.report(new AE_JaltavanTV(AE_JaltavanTV.Action.IconVisible));
      }
    }

    public override void disable() {
      base.disable();
      DrasatorPrefs.instance.firstHomeExited();
      abandonedSubscription.unsubscribe();
    }

    public override bool handleBack() {
      // Back on the home screen does not go back; it pushes a start-screen event and returns true.
      eventStream.push(Events.StartScreenBack.instance);
      return true;
    }
  }
}
