/*
 * Describes one scripted event: its action kind, the car and target positions, timing values, and
 * UnityEvent hooks for each stage of the event.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

namespace Assets.Code.Cars {
	public class DrasatorEvent : MonoBehaviour {
		public EventType eventType = EventType.PUNCH;

		public Transform carPosition;
		public Transform drasatorTarget;

		public float actionTimeScale = 1;
		public float delayBeforeAction;
		public float delayAfterAction;

		public UnityEvent buttonClicked;
		public UnityEvent jumpStart;
		public UnityEvent actionStart;
		public UnityEvent action;
		public UnityEvent finishedEverything;

		/// <summary>
		/// Unity does not save this flag, so it is reset to its default each time the object is
		/// loaded.
		/// </summary>
		[NonSerialized]
		public bool used;

		public enum EventType {
			PUNCH, HEAL, FIRE, PUNCH_2, PUNCH_3
		}
	}
}
