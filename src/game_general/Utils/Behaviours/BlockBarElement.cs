/*
 * One block of a BlockBar. Setting value sets the fill amount and color of its bar image, and
 * moving to exactly 1 or exactly 0 calls the activate or deactivate hook, which subclasses can
 * override.
 */
using JetBrains.Annotations;
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace game_general.Utils.Behaviours {
    public class BlockBarElement : MonoBehaviour {
        public Image bar;
        [Header("Optional")]
        public Image background;

        [NonSerialized]
        public Color inactiveColor;
        [NonSerialized]
        public Color activeColor;
        /// <summary>
        /// -1 marks that no value has been set yet, so the first 0 or 1 assigned always fires its
        /// hook.
        /// </summary>
        private float _value = -1;

        public float value {
            set {
                // Without a background image, an empty block is drawn as a full bar in the
                // inactive color.
                if (value == 0 && background == null) {
                    bar.fillAmount = 1;
                    bar.color = inactiveColor;
                }
                else {
                    bar.fillAmount = value;
                    bar.color = activeColor;
                }
                if (value == 1 && _value != 1) {
                    activate();
                }
                else if (value == 0 && _value != 0) {
                    deactivate();
                }
                _value = value;
            }
        }

        public Color backgroundColor {
            // With no background image, this reads as white and ignores writes.
            get { return background == null ? Color.white : background.color; }
            set {
                if (background != null) {
                    background.color = value;
                }
            }
        }

        [UsedImplicitly]
        protected virtual void activate() { }

        [UsedImplicitly]
        protected virtual void deactivate() { }
    }
}
