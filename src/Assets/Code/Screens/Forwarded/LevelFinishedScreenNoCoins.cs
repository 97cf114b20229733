/*
 * Level-end screen variant that sends the car-select event on home and, after the base refresh,
 * updates timers with the level's coins before showing the interstitial and buttons.
 */
using System;
using Assets.Code.Bindings;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Forwarded {

	public class LevelFinishedScreenNoCoins : LevelFinishedScreen {
		[SerializeField] protected float starAnimationsDuration = 1;
		protected override ScreenEvent onHomeClicked => ScreenEventCarSelectClicked.instance;

		public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl, Option<uint> nextWorldUnlocked, Action<bool, bool> onExit) {
			base.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);
			refreshTimers(data, data.coins);


			// A win waits starAnimationsDuration (1 unless set in the inspector) so the star
			// animations finish first; a loss shows them at once.
			if(data.won) {
				ASync.WithDelay(starAnimationsDuration, showInterstitialAndButtons);
			} else {
				showInterstitialAndButtons();
			}
		}
	}
}
