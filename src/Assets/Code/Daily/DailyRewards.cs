/*
 * Runs the daily reward screen: init builds five day cards around the current streak, and a
 * collect click claims the current day's reward. When a rewarded video is available, a pop-up lets
 * the player choose the base or doubled amount, and a finished video pays double.
 * claimCoinsWithAnimations pays, shrinks the screen, flies coins to the coin view and starts a
 * timer that Update ticks. When the timer is done, outro removes the card and pushes a back event.
 * play reads the current card, so init must run first.
 */
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.Components;
using Math = System.Math;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Daily {
  public class DailyRewards : Screen, IMB_Update, IMB_Awake {
    [NotNull] public DailyRewardBinding bindings;
    [NotNull] public Transform horizontalLine;
    [NotNull] public UIClickForwarder          collect              ;
    [NotNull] public SinusoidScale             collectSinusoidScale ;
    [NotNull] public DoubleDailyRewardPopUp    doubleDailyRewardPopUp ;

    public override bool recordInHistory => false;
    
    [NotNull] DailyRewardsModel dailyRewardsModel;
    [NotNull] GameCoinsModel gameCoinsModel;
    [NotNull] GameCoinsView gameCoinsView;
    
    [NotNull] List<DailyRewardBinding> days;
    DailyRewardBinding currentDay => days[currentDayIndex];
    int currentDayIndex;
    
    [NotNull] LORVARELAnalytics analytics;
    [NotNull] ScreenController sc;
    [NotNull] Func<HighestWorldLevelUnlocked> highestWorldLevelUnlocked;
    bool claimed;
    bool canGoBack;
    List<TimerData> timers;
    ISubscription collectSubscription = Subscription.empty;

    public void Awake() { timers = new List<TimerData>(); }

    /// <summary>
    /// Returns true until outro sets canGoBack.
    /// </summary>
    public override bool handleBack() => !canGoBack;

    public void init(
      [NotNull] DailyRewardsModel dailyRewardsModel, [NotNull] GameCoinsView gameCoinsView, [NotNull] GameCoinsModel gameCoinsModel, [NotNull] LORVARELAnalytics analytics, [NotNull] ScreenController sc,
      [NotNull] Func<HighestWorldLevelUnlocked> highestWorldLevelUnlocked
    ) {
      
      this.dailyRewardsModel = dailyRewardsModel;
      this.gameCoinsView     = gameCoinsView;
      this.gameCoinsModel    = gameCoinsModel;
      this.analytics         = analytics;
      this.sc                = sc;
      this.highestWorldLevelUnlocked = highestWorldLevelUnlocked;

      // Each init starts unclaimed, with back blocked and the collect pulse off until play enables
      // it.
      claimed = canGoBack    = false;
      collectSinusoidScale.enabled = false;
      // The cards and the collect click of an earlier init go, so only this init's show and pay.
      collectSubscription.unsubscribe();
      if (days != null) foreach (var day in days) if (day) Destroy(day.gameObject);
      
      days = new List<DailyRewardBinding>();
      var streakLength = dailyRewardsModel.StreakLength;
      // The window starts two days before the streak. For streak 5 the cards cover indices 3 to 7,
      // labelled Day 4 to Day 8, with Day 6 current at position 2. Streaks 0 and 1 start at index
      // 0.
      var coinPileIdxZero = Math.Max(streakLength - 2, 0);
      
      doubleDailyRewardPopUp.gameObject.SetActive(false);

      var coinPileIdx = coinPileIdxZero;

      for (var i = 0; i < 5; i++) {
        var dayBinding = bindings.clone(null, null, horizontalLine);
        var idByDayIndex = i + coinPileIdxZero;
        var idxOfDay = idByDayIndex + 1;
        // The pile tier comes from a counter that grows by one per coin card and is capped at the
        // last tier. With a start of 3, five tiers and all coin rewards, the cards use tiers 3, 4,
        // 4, 4, 4.
        var coinsCapped = Math.Min(coinPileIdx, dayBinding.coinRewardTiers.Count - 1);
        dayBinding.gameObject.SetActive(true);
        var rewardConfig = dailyRewardsModel.getDailyRewardByDay(idxOfDay);
        // Only days before the streak get a checkmark here; play adds the current day's checkmark.
        dayBinding.checkmark.SetActive(streakLength > idByDayIndex);
        
        // For a non-negative streak exactly one card matches, because the window contains the
        // streak. That sets currentDayIndex and the collect subscription once.
        if (streakLength == idByDayIndex) {
          dayBinding.dayTextActive.text = $"Day {idxOfDay}";
          currentDayIndex = i;
          dayBinding.activeBackground.SetActive(true);
          // The collect click is taken once. For a coin reward it either offers the double-up
          // pop-up or claims the base amount at once.
          collectSubscription = collect.onClick.subscribeForOneEvent(_ => rewardConfig.reward.voidFold<DailyRewardsModel.DailyReward.CoinReward, DailyRewardsModel.DailyReward.BoostReward>(coinReward => {
            var isVideoAvailable = BeltarixApi.isVideoAvailable();
              var coinsToAdd = coinReward.amount;
              if (isVideoAvailable) {
                doubleDailyRewardPopUp.gameObject.SetActive(true);
                doubleDailyRewardPopUp.transform.DOScale(Vector3.zero, 0.75f).From().Play();
                Promise<bool> watchVideo;
                // The promise goes to the pop-up, whose two sides complete it with false for the
                // base amount and true for the doubled one.
                var wantToWatchF = Future<bool>.async(out watchVideo);
                new DoubleDailyRewardPopUp.Init(doubleDailyRewardPopUp, coinsToAdd, coinsCapped, watchVideo);
                wantToWatchF.onComplete(wantToWatch => {
                  doubleDailyRewardPopUp.gameObject.SetActive(false);
                  // After the choice, another collect click claims the base amount. Whichever
                  // claim runs first wins, because later calls do nothing once claimed is set.
                  collectSubscription = collect.onClick.subscribeForOneEvent(__ => {
                    claimCoinsWithAnimations(coinsToAdd, false, false);
                  });
                  if (wantToWatch) {
                    if (BeltarixApi.isVideoAvailable()) {
                      // Each ad close is reported as completed only when the close reason is
                      // Finished, and otherwise as closed.
                      var showVideo = BeltarixApi.showVideo(sc.setAdInvokedToTrue, reason => {
                        analytics.report(new AE_AdShown(
                          currency: gameCoinsModel.coins,
                          highestUnlocked: highestWorldLevelUnlocked(),
                          car: Option<CarsSkinModel>.None,
                          currentScreen: sc.active.value,
                          payingUser: DrasatorPrefs.instance.isPayingUser,
                          adType: AE_AdShown.ShownAdType.Video,
                          videoType: AE_AdShown.ShownAdVideoType.Reward,
                          action: reason.reason == BeltarixApi.AdCloseReason.Finished
                            ? AE_AdShown.ShownAdVideoAction.Completed
                            : AE_AdShown.ShownAdVideoAction.Closed,
                          errorInBetween: reason.errorInBetween,
                          adNetwork: reason.adNetwork
                        ));
                      });
                      showVideo.onComplete(reason => {
                        var coinsAmountDouble = coinsToAdd;
                        // A finished video pays double, so 50 becomes 100; a closed video still
                        // pays the base amount.
                        if (reason.reason == BeltarixApi.AdCloseReason.Finished) coinsAmountDouble *= 2;
                        claimCoinsWithAnimations(coinsAmountDouble, true, true);
                      });
                    }
                    else {
                      // The video is no longer available at the time of the choice, so the base
                      // amount is paid with both flags false.
                      claimCoinsWithAnimations(coinsToAdd, false, false);
                    }
                  }
                  else {
                    claimCoinsWithAnimations(coinsToAdd, false, true);
                  }
                }); 
              }
              else {
                claimCoinsWithAnimations(coinsToAdd, false, false);
              }
          }, reward => { }));
        }
        else dayBinding.dayTextPassive.text = $"Day {idxOfDay}";

        dayBinding.passiveBackground.SetActive(dailyRewardsModel.StreakLength != idByDayIndex);
        // will calculate which coins to put under the day
        foreach (var coinReward in rewardConfig.reward.leftValue) {
          dayBinding.coinRewardTiers[coinsCapped].SetActive(true);
          dayBinding.dayAmount.text = $"+ {coinReward.amount}";
          coinPileIdx++;
        }

        days.Add(dayBinding);
      }
    }
    /// <summary>
    /// The claimed flag makes this pay at most once per init. savedCoins grows at once, while
    /// viewCoins grows only after the flying coins land, so the counter starts moving when they
    /// arrive. The timer then runs over the same amount and calls outro when done.
    /// </summary>
    void claimCoinsWithAnimations([NotNull] int gotCoinAmount, bool videoWatchClicked, bool videoIsAvailable)
    {
      if (claimed) return;
      claimed = true;
      
      // Analytics gets the coin total from before this reward is added.
      analytics.report(new AE_DailyReward(gameCoinsModel.coins, videoIsAvailable, videoWatchClicked));
      dailyRewardsModel.claimReward();
      gameCoinsModel.savedCoins += gotCoinAmount;
      scaleEverything();
      gameCoinsView.gameObject.SetActive(true);
      
      CoinTransferAnimation.spawnNewCoins(15, 2.seconds(), currentDay.transform, currentDay.coinTransferBinding.coinPool.pool,() => gameCoinsView.iconPosition).subscribeForOneEvent(__ => {
        var timer = new TimerData(new RxRef<int>(0), gotCoinAmount, 1);
        timer.done += outro;
        timers.Add(timer);
        gameCoinsModel.viewCoins += gotCoinAmount;
      });
    }

    void scaleEverything() {
      // The card moves to the screen's parent so it stays visible while the screen shrinks to
      // zero.
      currentDay.transform.SetParent(transform.parent);
      currentDay.checkmarkBox.gameObject.SetActive(false);
      currentDay.checkmark.SetActive(false);
      transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Shrinks and destroys the claimed card, then unblocks back and emits one back event to leave
    /// the screen.
    /// </summary>
    void outro() {
      currentDay.transform.DOScale(Vector3.zero, 0.25f).OnComplete(() => {
        Destroy(currentDay.gameObject);
        canGoBack = true;
        eventStream.push(ScreenEventBackClicked.once);
      });
    }

    /// <summary>
    /// Hides collect, then one frame later grows the current day's checkmark, then the collect
    /// button, and finally starts its pulsing scale.
    /// </summary>
    public void play() {

      collect.transform.localScale = Vector3.zero;
      ASync.NextFrame(() => {
        currentDay.checkmark.transform.localScale = Vector3.zero;
        currentDay.checkmark.gameObject.SetActive(true);
        currentDay.checkmark.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(() => {
          collect.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(() => {
            collectSinusoidScale.enabled = true;
          });
        });
      });
    }
    public void Update() {
      // Each timer is ticked once per frame and dropped when its update returns true.
      if(timers.nonEmpty()) timers.RemoveAll(timer => timer.update());
    }
  }

  /// <summary>
  /// Offers the base reward on the left and the doubled reward on the right, both showing the same
  /// coin pile tier.
  /// </summary>
  public class DoubleDailyRewardPopUp : MonoBehaviour {
    [SerializeField][NotNull] DailyRewardDoubleUpSide left;
    [SerializeField][NotNull] DailyRewardDoubleUpSide right;

    public class Init {
      public Init(DoubleDailyRewardPopUp backing, int amount, int pile, Promise<bool> watchVideo) {
        new DailyRewardDoubleUpSide.Init(
          backing.left, 
          () => watchVideo.complete(false), 
          pile, 
          $"+ {amount}", 
          false
        ); 
        new DailyRewardDoubleUpSide.Init(
          backing.right, 
          () => watchVideo.complete(true), 
          pile, 
          $"+ {amount * 2}",
          true
        );
      }
    }
  }
}
