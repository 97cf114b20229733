/*
 * Pop-up that flies a surprise box in from a given transform, shows its price and buy button, and
 * shrinks away when closed. Buy clicks and the close both reach listeners as events pushed on the
 * screen's event stream. init must run once before showAnimated, because it records the box's
 * resting position and subscribes the buttons. The static helpers open modal not-enough-coins
 * dialogs and return a future that completes when a button or the dialog's close is used.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Assets.Code.Screens.Events;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using Assets.Code.Currency;
using DG.Tweening;
using com.beltelor.TLPLib.Components;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;

namespace Assets.Code.Screens.Coins
{
  public class BuyBoxScreen : Screen
  {
    public BuySupriseBoxBinding buySupriseBoxBinding;

    /// <summary>
    /// The box's resting local position, read once at init, so a show during the fly-in still
    /// ends there.
    /// </summary>
    Vector3 stopAnimationPosition;

    /// <summary>
    /// True only between the end of the fly-in and the end of the hide, since only those two
    /// callbacks switch delayStuff.
    /// </summary>
    public bool isActive => buySupriseBoxBinding.delayStuff.activeSelf;

    public UIClickForwarder buyBoxButton => buySupriseBoxBinding.buyBoxButton;

    /// <summary>
    /// Starts the pop-up hidden. The resting position must be read here, before any tween has moved
    /// the box.
    /// </summary>
    public BuyBoxScreen init(int lotteryBoxPrice)
    {
      buyBoxButton.onClick.subscribe(_ => eventStream.push(ScreenEventBuyBoxClicked.instance));

      buySupriseBoxBinding.boxPriceText.text = lotteryBoxPrice.ToString();

      buySupriseBoxBinding.gameObject.SetActive(false);
      buySupriseBoxBinding.delayStuff.SetActive(false);

      stopAnimationPosition = buySupriseBoxBinding.boxGameObject.transform.localPosition;

      buySupriseBoxBinding.closeButton.onClick.subscribe(_ => hideAnimated());

      return this;
    }

    /// <summary>
    /// The delayed content stays hidden until the fly-in tweens finish.
    /// </summary>
    public void showAnimated(Transform startAnimationPositionParam)
    {
      buySupriseBoxBinding.gameObject.SetActive(true);
      buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);

      buySupriseBoxBinding.boxGameObject.transform.localPosition = stopAnimationPosition;
      buySupriseBoxBinding.boxGameObject.transform.localScale = Vector3.one;
      // With DOTween's From the box tweens from the given start position back to the resting
      // position set above, over one second; likewise the scale grows from 0.11 to 1.
      buySupriseBoxBinding.boxGameObject.transform.DOLocalMove(startAnimationPositionParam.localPosition, 1).From();
      buySupriseBoxBinding.boxGameObject.transform.DOScale(Vector3.one * 0.11f, 1).From().OnComplete(() =>
      {
        buySupriseBoxBinding.delayStuff.gameObject.SetActive(true);
      } );
    }

    /// <summary>
    /// Shrinks the whole binding to zero over 0.25 seconds, then hides it and restores scale 1 so
    /// the next show is not invisible.
    /// </summary>
    public void hideAnimated()
    {
      float duration = 0.25f;

      buySupriseBoxBinding.transform.DOScale(Vector3.zero, duration).OnComplete(() =>
      {
        buySupriseBoxBinding.gameObject.SetActive(false);
        buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
        buySupriseBoxBinding.transform.localScale = Vector3.one;

        // The back event fires only after the shrink has finished, so listeners act once the
        // pop-up is gone.
        eventStream.push(ScreenEventBackClicked.once);
      } );
    }


    /// <summary>
    /// The future completes with true on Yes and with false on No or on the dialog's close, which
    /// share one action.
    /// </summary>
    public static Future<bool> notEnoughCoinsDialog(DialogFactory dialogFactory) {
      Promise<bool> promise;
      var future = Future<bool>.async(out promise);

      var yes = new ModalDialog.ButtonData(
        new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonColor.GREEN),
        new ModalDialog.BA_Code(() => promise.complete(true))
      );
      var no_action = new ModalDialog.BA_Code(() => promise.complete(false));
      var no = new ModalDialog.ButtonData(
        new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonColor.ORANGE),
        no_action
      );
      var buttons = F.both(yes, no);
      ModalDialog.run(
        "Not enough coins.\nDo you want to buy more?", buttons, dialogFactory.pool,
        closeAction: no_action
      );
      return future;
    }

    /// <summary>
    /// The close button and the dialog's close both complete the future with true, so this future
    /// only ever yields true.
    /// </summary>
    public static Future<bool> notEnoughCoinsInfo(DialogFactory dialogFactory) {
      Promise<bool> promise;
      var future = Future<bool>.async(out promise);

      var close_action = new ModalDialog.BA_Code(() => promise.complete(true));
      var close = new ModalDialog.ButtonData(
        new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonColor.GREEN),
        close_action
      );
      var buttons = F.thiz(close);

      ModalDialog.run("Not enough coins.", buttons, dialogFactory.pool, closeAction: close_action);
      return future;
    }
  }
}
