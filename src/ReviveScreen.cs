/*
 * Revive screen offering a revive for coins or for watching a rewarded ad. Coin prices climb with
 * each coin revive in a session, and refresh resets the counters for a new session. Each button
 * plays a short squash tween, with the animating flag blocking other clicks until it ends; the
 * outcome is then pushed to the screen's event stream. Ads are requested by pushing a promise to
 * subscribers of showIncentivized, who complete it.
 */
using System.Linq;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using Screen = Assets.Code.Screens.Screen;
using com.beltelor.TLPLib.Extensions;
using F = com.beltelor.TLPLib.Functional.F;

public class ReviveScreen : Screen, IMB_OnEnable {
    private readonly Subject<Act<bool>> _notEnoughCoins = new Subject<Act<bool>>();
    public IObservable<Act<bool>> notEnoughCoins {
        get => _notEnoughCoins;
    }
    
    /// <summary>
    /// Indexed by revivedForCoinsCount: the first revive costs 48, the sixth 1800, and any later
    /// one 1500 through the getOrElse fallback.
    /// </summary>
    private static readonly int[] revivePrices = {48, 96, 192, 408, 840, 1800};
    private int revivePrice => revivePrices.get(revivedForCoinsCount).getOrElse(1500);
    public int revivedForCoinsCount { get; private set; }
    public int revivedForAdCount { get; set; }
    public int spentOnRevives { get; private set; }

    [SerializeField] private UIClickForwarder
        reviveButton, cancelButton, watchAdButton;

    [SerializeField] private Text priceText;

    private bool animating = false;

    protected Subject<Promise<Option<Future<bool>>>> _showIncentivized = new Subject<Promise<Option<Future<bool>>>>();

    public IObservable<Promise<Option<Future<bool>>>> showIncentivized {
        get => _showIncentivized;
    }
    
    /// <summary>
    /// The returned future completes only when a subscriber completes the pushed promise; with no
    /// subscriber it stays pending.
    /// </summary>
    public Future<Option<Future<bool>>> showIncentivizedAd() => Future.async<Option<Future<bool>>>(p => _showIncentivized.push(p));

    public readonly RxRef<bool> videoWatched = new RxRef<bool>(false);

    public void init(GameCoinsModel gameCoinsModel) {

        // The price label is set here and in OnEnable only, not after each purchase.
        priceText.text = revivePrice.ToString();

        cancelButton.onClick.subscribe(_ => { 
            if (animating) return; 
            eventStream.push(ScreenEventCancelRevive.instance); 
        });
        
        videoWatched.zip(gameCoinsModel.incentivizedAdAvailable).subscribe(t => {
            // The revive button stays hidden while an ad is available and not yet watched, and
            // shows once the video is watched or no ad is offered.
            reviveButton.gameObject.SetActive(t._1 || !t._2);
        });

        reviveButton.onClick.subscribe(_ => {
            if (animating) return;
            animating = true;

            jelloButtonTween(reviveButton.transform).OnComplete(() => {
                animating = false;
                // The count is incremented last so the check, deduction and total all use the same
                // price tier; incrementing first would charge the next tier.
                if (gameCoinsModel.coins >= revivePrice) {
                    eventStream.push(new ScreenEventRevive(ScreenEventRevive.ReviveType.COINS));
                    gameCoinsModel.coins -= revivePrice;
                    spentOnRevives += revivePrice;
                    revivedForCoinsCount++;
                }
                else eventStream.push(ScreenEventNeedMoreCoins.instance);
            });
        });
        
        gameCoinsModel.incentivizedAdAvailable.subscribe(available => 
            watchAdButton.gameObject.SetActive(available));

        watchAdButton.onClick.subscribe(_ => {
            if (animating) return;
            animating = true;

            jelloButtonTween(watchAdButton.transform).OnComplete(() => {
                animating = false;
                eventStream.push(new ScreenEventRevive(ScreenEventRevive.ReviveType.AD));
            });
        });
    }

    /// <summary>
    /// SetUpdate(true) lets the tween play on unscaled time, so it still runs while the game is
    /// paused. It ends at a squashed scale, which OnEnable resets.
    /// </summary>
    public static Sequence jelloButtonTween(Transform t)
        => DOTween.Sequence()
        .Append(t.DOScale(new Vector3(1.2f, 0.8f, 1), 0.2f))
        .Append(t.DOScale(new Vector3(0.8f, 1.2f, 1), 0.2f)).SetUpdate(true);

    public void refresh() {
        videoWatched.value = false;
        revivedForCoinsCount = 0;
        revivedForAdCount = 0;
        spentOnRevives = 0;
    }

    public override bool handleBack() {
        eventStream.push(ScreenEventCancelRevive.instance);
        // Returning true marks the back press as handled after asking for cancellation.
        return true;
    }

    public void OnEnable() {
        priceText.text = revivePrice.ToString();
        // Clears any squash left by an unfinished or completed tween, and animating is reset so
        // buttons respond again.
        reviveButton.transform.localScale = watchAdButton.transform.localScale = Vector3.one;
        animating = false;
    }
}
