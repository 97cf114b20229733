/*
 * Drives one world-selection button. Awake exposes the forwarded click stream and builds a paused,
 * endlessly looping tween. setIndex gives the button its own material copy with a stencil value.
 * setWorld fills the title, style, ribbon colour and lock visuals from a WorldModel. tick does
 * nothing until setWorld has run and stops once the world is permanently unlocked. While a timed
 * unlock is active, it refreshes the countdown text, and when the timed state flips it re-applies
 * setWorld.
 */
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using DG.Tweening;
using Assets.Code.Models;

namespace Assets.Code {
    public class WorldButton : MonoBehaviour, IMB_Awake {
        [SerializeField] Text label = null;
        [SerializeField] Text unlockLabel = null;
        [SerializeField] Image background = null;
        [SerializeField] Image lockImage = null;
        [SerializeField] GameObject effects = null;
        [SerializeField] GameObject playButton = null;
        [SerializeField] RectTransform innerElement = null;
        [SerializeField] GameObject timer = null;
        [SerializeField] Image clockBack = null;
        [SerializeField] Image ribbon = null;
        [SerializeField] Text timeText = null;
        [SerializeField] Text missionLabel;
        [SerializeField] UIClickForwarder worldClick;
        [SerializeField] float carAnimationDuration = 0f;
        [SerializeField] float carAnimationDelay = 0f;
        [SerializeField] float carScale = 15f;
        [SerializeField] float maskScaleX = 30f;

        [SerializeField] public Transform worldIcon;
        [SerializeField] Material carMaterial;

        public IObservable<Unit> onClick;

        Tweener tween;

        WorldModel world = null;
        bool activeTimer = false;

        int index;

        int animationState;
        CarSprites car;
        float nextStateTime;
        float moveDuration;

        public void Awake() {
            onClick = worldClick.onClick;
            // Moves innerElement to local Y 50 over one second. A loop count of -1 with Yoyo
            // repeats forever back and forth, and Pause holds it until something plays it.
            tween = innerElement.DOLocalMoveY(50f, 1f).SetLoops(-1, LoopType.Yoyo).Pause();
        }

        public void setMissionLabelActive(bool active) {
            missionLabel.gameObject.SetActive(active);
        }

        public void setIndex(int index) {
            this.index = index;
            // Copies the assigned material before setting the stencil, so the original asset keeps
            // its value. Each call copies the current material again.
            carMaterial = new Material(carMaterial);
            carMaterial.SetInt("_Stencil", index);
        }

        public void setWorld(WorldModel world) {
            // Any existing car object is destroyed before the new world is bound, so switching
            // worlds removes it.
            if (car != null) Destroy(car.gameObject);

            this.world = world;
            activeTimer = world.isUnlockedTimed;
            var binding = world.binding;
            label.text = binding.iapData.defaultLanguageListing.title;
            binding.worldButtonTextStyle.applyStyle(label);
            bool unlocked = world.isUnlocked.value;

            ribbon.color = binding.worldButtonLockEffectColor;
            lockImage.gameObject.SetActive(!unlocked);
            playButton.SetActive(unlocked);
        }

        void tickTimer() {
            // Ceiling of the seconds remaining until tempUnlockTime, then split into days, hours,
            // minutes and seconds. For example, 90061 s gives sec 1, min 1, h 1, d 1, shown as "1
            // d".
            int s = Mathf.CeilToInt((float) world.tempUnlockTime - Time.time);
            int sec = s % 60; s = s / 60;
            int min = s % 60; s = s / 60;
            int h = s % 24; s = s / 24;
            int d = s;
            string timeString;
            if (d > 0) {
                timeString = d + " d";
            } else if (h > 0) {
                timeString = h + " h";
            } else {
                // Under an hour, minutes and zero-padded seconds are shown, e.g. 125 s becomes
                // "2:05".
                timeString = string.Format("{0}:{1:D2}", min, sec);
            }
            timeText.text = timeString;
        }

        public void tick() {
            if (world == null) return;
            if (world.isUnlocked.value) return;

            var unlockedTimed = world.isUnlockedTimed;

            // When the timed-unlock state differs from what was last bound, the whole world is
            // re-bound, which also updates activeTimer.
            if (activeTimer != unlockedTimed) setWorld(world);
            if (activeTimer) tickTimer();
        }
    }
}
