/*
 * forceEvent turns on a time-scale multiplier, publishes onEventForced, and after 1.5 seconds
 * shows an animated hand unless clickEvent has run by then. clickEvent hides the hand and turns
 * the multiplier off, as does disabling the component.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Cars {
	public class DrasatorEventForcer : MonoBehaviour, IMB_Awake, IMB_OnDisable {
		public com.beltelor.TLPLib.Reactive.IObservable<Unit> onEventForced => _onEventForced;

		[SerializeField]
		private GameObject animatedHand;
		private readonly Subject<Unit> _onEventForced = new Subject<Unit>();

		private bool clicked;
		private readonly TimeScaleMultiplier timescale = TimeScaleMultiplier.a(0, false);
		public void Awake() {
			animatedHand.gameObject.SetActive(false);
		}

		public void clickEvent() {
			animatedHand.gameObject.SetActive(false);
			clicked = true;
			timescale.active = false;
		}

		public void forceEvent() {
			// Once clicked, later calls do nothing.
			if (clicked) return;
			// Unscaled time keeps this delay independent of the game's current time scale.
			ASync.WithDelay(1.5f, delegate {
				// Checked again because a click may arrive during the delay.
				if (!clicked) animatedHand.gameObject.SetActive(true);
			}, this, TimeScale.UnityUnscaled);
			timescale.active = true;
			_onEventForced.push(F.unit);
		}

		public void OnDisable()
		{
			timescale.active = false;
		}
	}
}
