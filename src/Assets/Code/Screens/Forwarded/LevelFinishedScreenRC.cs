/*
 * Shows a winnings box whose currency prize is scaled by a trophy multiplier picked by finishing
 * place. getRandomWinnings records the place and rewrites currency winnings with that multiplier,
 * openBox then shows the place, and currencyBoxOpened flies particles and counts up the extra
 * coins before handing off to the base handling. outro fades, shrinks and reorders the box, and
 * refresh puts back the alpha and sibling position that OnEnable captured the first time.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using DG.Tweening;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {

	public class LevelFinishedScreenRC : LevelFinishedScreenWithCoins {

		[SerializeField] private WinningBoxRc winningBoxRc;
		[SerializeField] private List<Graphic> itemsToFadeOutOnOutro = new List<Graphic>();
		[SerializeField] private List<Transform> itemsToDisableOnOutro = new List<Transform>();

		/// <summary>
		/// Set by getRandomWinnings and read by openBox to show the place text; it stays none until
		/// winnings are drawn.
		/// </summary>
		Option<FinishPlace> placeFinishedOpt = F.none<FinishPlace>();

		private int siblingIndex;
		private float backgroundAlpha;
		private bool originalsCaptured;

		/// <summary>
		/// Captures the box's original alpha and hierarchy position on the first enable only, before
		/// any outro. The outro fades and reorders the box, and refresh restores both.
		/// </summary>
		protected override void OnEnable() {
			base.OnEnable();
			if(originalsCaptured) return;
			originalsCaptured = true;
			backgroundAlpha = winningBoxRc.background.color.a;
			siblingIndex = winningBoxRc.transform.GetSiblingIndex();
		}

		public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl, Option<uint> nextWorldUnlocked, Action<bool, bool> onExit) {
			// This reset runs before base.refresh, so anything the base sets on these objects
			// afterwards takes precedence.
			winningBoxRc.transform.SetSiblingIndex(siblingIndex);
			winningBoxRc.finishMultiplierParticle.gameObject.SetActive(false);
			winningBoxRc.background.applyAlpha(backgroundAlpha);
			winningBoxRc.amountAnimation.transform.localScale = Vector3.one;
			winningBoxRc.amountAnimation.gameObject.SetActive(true);
			foreach(var graphic in itemsToFadeOutOnOutro) graphic.applyAlpha(1);
			foreach(var itemToDisableOnOutro in itemsToDisableOnOutro) itemToDisableOnOutro.gameObject.SetActive(true);
			winningBoxRc.transform.localScale = Vector3.one;

			base.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);
			winningBoxRc.placeMultiplierAnimation.gameObject.SetActive(false);
			winningBoxRc.placeTextAnimation.gameObject.SetActive(false);

			// A place with no trophy hides the box coin image, and a place with a trophy swaps in
			// its trophy and multiplier sprites; with no place the images are left as they were.
			foreach(var finishedPlace in data.finishPlaceOpt)
				winningBoxRc.trophies.trophyByPlace(finishedPlace)
					.voidFold(() => winningBoxRc.boxOpenCoins.enabled = false,
						trophy => {
							winningBoxRc.boxOpenCoins.sprite = trophy.trophySprite;
							winningBoxRc.placeMultiplierImage.sprite = trophy.multiplierSprite;
							winningBoxRc.boxOpenCoins.enabled = true;
						});
		}

		protected override Either<CarWinnings, CurrencyWinnings> getRandomWinnings(uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, int currencyWinnings, Option<FinishPlace> placeFinishedOpt) {
			this.placeFinishedOpt = placeFinishedOpt;
			var winnings = base.getRandomWinnings(finishedTimes, rewards, eligibleCars, currencyWinnings, placeFinishedOpt);
			// Only currency winnings with a known place are rebuilt; car winnings or a missing
			// place return the base result unchanged. The multiplier falls back to 1 when the
			// place has no trophy.
			foreach(var currencyWinning in winnings.rightValue) {
				foreach(var finishPlace in placeFinishedOpt) {
					var amount = currencyWinning.amount;
					var trophies = winningBoxRc.trophies;
					var multiplier = trophies.trophyByPlace(finishPlace).fold(1, tr => tr.multiplier);
					return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(amount, multiplier, winningBoxRc.denominator));
				}
			}
			return winnings;
		}

		protected override void currencyBoxOpened(CurrencyWinnings currency) {
			// A multiplier of 1 goes straight to the base handling. Above 1, the base call is
			// deferred until the extra count-up finishes, so it still runs once.
			if(currency.placeCoinMultiplier > 1) {
				winningBoxRc.trophyMultiplierParticles.transform.position = winningBoxRc.trophyParticlePositions[0].position;
				winningBoxRc.trophyMultiplierParticles.transform.DOPath(winningBoxRc.trophyParticlePositions.map(pos => pos.position), 1.5f).OnComplete(() => {
					winningBoxRc.trophyMultiplierParticles.gameObject.SetActive(false);
					winningBoxRc.finishMultiplierParticle.gameObject.SetActive(true);
					winningBoxRc.finishMultiplierParticle.DORestart(true);
					winningBoxRc.placeMultiplierAnimation.gameObject.SetActive(true);
					winningBoxRc.placeMultiplierAnimation.DORestart(false);
					ASync.WithDelay(winningBoxRc.placeMultiplierAnimation.duration + winningBoxRc.placeTextAnimation.duration, () => {
						winningBoxRc.placeMultiplierAnimation.DOPlayBackwards();
						// Adds only the share beyond the base amount: 100 coins at a multiplier of
						// 3 raises the target by 100 × 2 = 200.
						currencyTarget += currency.amount * (currency.placeCoinMultiplier - 1);
						// The completion calls the base implementation directly, bypassing this
						// override so the multiplier branch is not entered a second time.
						numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, () => baseCurrencyBoxOpened(currency)));
					});
				});
				// The particles were moved to the first path point above before being shown, so
				// they do not appear at a stale position.
				winningBoxRc.trophyMultiplierParticles.gameObject.SetActive(true);
				return;
			}
			base.currencyBoxOpened(currency);
		}

		void baseCurrencyBoxOpened(CurrencyWinnings currency) => base.currencyBoxOpened(currency);

		protected override void openBox(bool closedBoxActive, bool forceOpenedBoxActive, bool glitterActive, float prizePopDelay) {
			if(boxOpened) return;
			var delay = prizePopDelay;
			// Car winnings extend the prize delay by the place text animation and hide the amount
			// animation.
			if(winnings.isLeft) {
				delay += winningBoxRc.placeTextAnimation.duration;
				winningBoxRc.amountAnimation.gameObject.SetActive(false);
			}
			// The closed-box and forced-open flags are always true and glitter is always off,
			// whatever the caller passes.
			base.openBox(true, true, false, delay);
			foreach(var finishPlace in placeFinishedOpt) {
				winningBoxRc.placeText.text = finishPlace.place.ToString();
				winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
				winningBoxRc.placeTextAnimation.DORestart(false);
			}
		}

		protected override void outro() {
			if(outroStarted) return;
			outroStarted = true;
			winningBoxRc.transform.DOScale(0.8f, 0.4f);
			winningBoxRc.doubleAdAnimation.DOPlayBackwards();
			winningBoxRc.doubleUpAnimation.DOPlayBackwards();
			winningBoxRc.amountAnimation.DORestart(false);
			winningBoxRc.carButton.gameObject.SetActive(false);
			buttonDisable.gameObject.SetActive(false);
			setParticleSystemsActive(false);
			gameCoinsView.gameObject.SetActive(false);
			showButtons();
			foreach(var graphic in itemsToFadeOutOnOutro) graphic.DOFade(0, 0.2f);
			winningBoxRc.background.DOFade(0, 0.2f);
			foreach(var itemToDisableOnOutro in itemsToDisableOnOutro) itemToDisableOnOutro.gameObject.SetActive(false);
			// Places the box just before the won buttons in the hierarchy; refresh restores the
			// index captured in OnEnable.
			winningBoxRc.transform.SetSiblingIndex(winningBoxRc.wonButtons.transform.GetSiblingIndex() - 1);
		}
	}
}
