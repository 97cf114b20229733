/*
 * Drives a level-end screen that shows the result text, emits each restart, home or next tap as an
 * event, and may offer a button that plays an incentivized ad to double the earned coins. init
 * wires the buttons once, while refresh runs for each result, resets the ad flags, stores the exit
 * callback and builds the addCoins action that the ad button later calls. The ad button appears
 * only when a coins model is passed and it reports an ad as available.
 */
using System;
using Assets.Code.Bindings;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using DG.Tweening;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
	public class LevelFinishedScreenDrasator : LevelFinishedScreenNoCoins {
		[SerializeField] private Text levelFinishText;
		[SerializeField] private Text levelFailedText;

		[SerializeField] protected DoubleAdsBinding doubleAd;

		/// <summary>
		/// Both flags are reset by refresh and passed to onExit from handleBack, the shown flag
		/// first.
		/// </summary>
		private bool incentivizedButtonShown = false;
		private bool incentivizedButtonClicked = false;
		private readonly Subject<AE_RaceEndTap.ButtonTap> _buttonTapped = new Subject<AE_RaceEndTap.ButtonTap>();
		public com.beltelor.TLPLib.Reactive.IObservable<AE_RaceEndTap.ButtonTap> buttonTapped => _buttonTapped;

		protected override ScreenEvent onHomeClicked => ScreenEventHomeClicked.instance;

		private RxRef<int> shownCoins; 
		private GameCoinsModel gameCoinsModel;
		private Action addCoins;
		private Action<bool, bool> onExit;


		protected override void init() {
			base.init();

			shownCoins = new RxRef<int>(0);
			shownCoins.subscribe(val => coinsText.text = val.ToString());

			// The win and lose variants of restart and home are merged, so subscribers see one tap
			// kind per action whatever the outcome.
			restartOnLose.onClick.join(restartOnWin.onClick).subscribe(_ => _buttonTapped.push(AE_RaceEndTap.ButtonTap.RESTART));
			homeOnLose.onClick.join(homeOnWin.onClick).subscribe(_ => _buttonTapped.push(AE_RaceEndTap.ButtonTap.HOME));
			next.onClick.subscribe(_ => _buttonTapped.push(AE_RaceEndTap.ButtonTap.NEXT));
			// Taps are ignored while the jello tween plays, so one press starts at most one ad;
			// the flag clears when the tween finishes.
			var clickActive = false;
			doubleAd.doubleCoins.onClick.subscribe(_ => {
				if(clickActive) return;
				clickActive = true;
				ReviveScreen.jelloButtonTween(doubleAd.transform).OnComplete(() => {
					clickActive = false;
					doubleAd.gameObject.SetActive(false);
					// Coins are added only when an ad result exists and its inner future completes
					// with success; a missing or failed result leaves the coins unchanged.
					showIncentivizedAd().onComplete(result => {
						if(result.isSome) {
							result.get.onComplete(success => {
								if(success) {
									addCoins();
								}
							});
						}
					});
				});
			});
		}

		public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl, Option<uint> nextWorldUnlocked, Action<bool, bool> onExit) {
			base.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);

			incentivizedButtonShown = false;
			incentivizedButtonClicked = false;
			this.onExit = onExit;
			levelFinishText.text = $"level {((LevelNumber) levelId).value} finished";

			// Level 5 is the only level that raises the world-unlock dialog, and only on a win
			// with an unlocked world given.
			if(((LevelNumber) levelId).value == 5 && data.won) {
				levelFailedText.text = "level finished";
				foreach(var unlocked in nextWorldUnlocked) {
					dialogFactory.createShortInfo("New world has been unlocked!", "Close", ModalDialog.ButtonColor.ORANGE, 200, new ModalDialog.BA_Code(() => {
						eventStream.push(new ScreenEventWorldUnlocked(unlocked));
					}));
				}
			} else {
				levelFailedText.text = data.won ? "level finished" : "level failed";
			}
			// The button is hidden on every refresh and is shown again below, after a delay, only
			// when an ad is available.
			doubleAd.gameObject.SetActive(false);

			foreach(var gameCoinsEls in gameCoinsTpl) {
				gameCoinsModel = gameCoinsEls._1;
				// The display is set to data.coins and counts up to twice that, while the model
				// gains data.coins once. For example, 50 counts from 50 to 100 and adds 50.
				addCoins = () => {
					incentivizedButtonClicked = true;
					shownCoins.value = data.coins;
					gameCoinsModel.coins += data.coins;
					numbers.Add(new LinearTweenData(shownCoins, data.coins * 2));
				};
				if(gameCoinsEls._1.incentivizedAdAvailable.value) {
					incentivizedButtonShown = true;
					ASync.WithDelay(starAnimationsDuration + buttonAnimInDuration * 3, () => {
						// Unity's overloaded check skips the button if its object was destroyed
						// before the delay ran out.
						if(doubleAd) {
							doubleAd.gameObject.SetActive(true);
							doubleAd.doubleAdAnimation.DORestart();
						}
					});
				}
			}
		}

		public override bool handleBack() {
			onExit(incentivizedButtonShown, incentivizedButtonClicked);
			return false;
		}

		protected override void OnDisable() {
			// Stops any running jello tween and resets the scale, so a screen disabled mid-tween
			// does not come back with a resized button.
			DOTween.Kill(doubleAd.transform);
			doubleAd.transform.localScale = Vector3.one;
		}
	}
}
