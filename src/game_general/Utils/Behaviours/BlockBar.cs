/*
 * Draws a row of blocks showing a possibly fractional count, such as 2.5 filled blocks, and
 * reports a click on a block as its 1-based number. Awake takes the serialized first block as the
 * clone template and the source of colors. Setting maxActions clones or destroys blocks, while
 * setting activeActions or calling setColors refreshes each block's fill. Start performs the first
 * value refresh.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game_general.Utils.Behaviours {
    public class BlockBar : MonoBehaviour, IMB_Start, IMB_Awake {
        [SerializeField] private BlockBarElement firstBlock;
        [SerializeField] Color inactiveColor = new Color(1, 1, 1, 0.3f);
        [SerializeField] bool activeOnlyLast;

        public com.beltelor.TLPLib.Reactive.IObservable<int> click => _click;
        private float _activeActions = 1;

        private List<BlockBarElement> blockList;
        private Transform blockContainer;
        private Color activeColor;
        private Color backgroundColor;

        Subject<int> _click = new Subject<int>();

        public float activeActions {
            get { return _activeActions; }
            set {
                // Equal values return early; any other value is redrawn, and a larger one grows
                // the bar as needed through refreshValues.
                if (_activeActions == value) return;
                _activeActions = value;
                refreshValues();
            }
        }

        public void Awake() {
            blockContainer = transform;
            activeColor = firstBlock.bar.color;
            backgroundColor = firstBlock.backgroundColor;

            // The template block always reports 1; blocks added later report their own position.
            firstBlock.gameObject.uiClick().subscribe(_ => _click.push(1));
            blockList = new List<BlockBarElement> { firstBlock };

            refreshColors();
        }

        public void Start() => refreshValues();

        private void refreshValues() {
            var ceil = Mathf.CeilToInt(activeActions);
            // The bar grows when the count needs more blocks but never shrinks here; for example,
            // 3.2 needs 4 blocks.
            if (blockList.Count < ceil)
                maxActions = (uint) ceil;

            for (var i = 0; i < blockList.Count; i++) {
                // The block at ceil-1 gets the fractional part, and a whole count fills it
                // completely. For 2.5, ceil is 3, so blocks 0 and 1 get 1, block 2 gets 0.5 and
                // any later block gets 0. For 3.0, flooring after subtracting 0.00001 gives 2, so
                // block 2 gets 1. A count of 0 empties every block, and with activeOnlyLast only
                // the ceil-1 block is filled.
                blockList[i].value =
                    i == ceil - 1 ? activeActions - Mathf.Floor(activeActions - 0.00001f) :
                    activeOnlyLast ? 0 :
                    i < ceil ? 1 : 0;
            }
        }

        private void refreshColors() {
            for (var i = 0; i < blockList.Count; i++) {
                blockList[i].activeColor = activeColor;
                blockList[i].inactiveColor = inactiveColor;
                blockList[i].backgroundColor = backgroundColor;
            }
        }

        public void setColors(Color active, Color inactive, Color background) {
            activeColor = active;
            inactiveColor = inactive;
            backgroundColor = background;
            refreshColors();
            refreshValues();
        }

        public void setColors(Color active) {
            // Derives the inactive and background colors from the active one while keeping their
            // current alpha values.
            setColors(active, active.withAlpha(inactiveColor.a), active.withAlpha(backgroundColor.a));
        }

        [UsedImplicitly]
        public uint maxActions {
            get { return (uint) blockList.Count; }
            set {
                // At least one block always remains, since index 0 is the clone template.
                value = Math.Max(value, 1);
                while (blockList.Count < value) {
                    var block = Instantiate(blockList[0]);
                    block.transform.SetParent(blockContainer, false);
                    block.activeColor = activeColor;
                    block.inactiveColor = inactiveColor;
                    block.backgroundColor = backgroundColor;
                    block.value = 0;
                    blockList.Add(block);
                    var number = blockList.Count;
                    // number is captured per block, so each new block reports the count at its
                    // creation, for example 2 for the second block.
                    block.gameObject.uiClick().subscribe(_ => _click.push(number));
                }
                while (blockList.Count > value) {
                    Destroy(blockList.Last().gameObject);
                    blockList.RemoveAt(blockList.Count - 1);
                }
            }
        }

        /// <summary>
        /// Runs f on each block whose runtime type is T and skips the others.
        /// </summary>
        public void withEachElement<T>(Act<T> f) where T : BlockBarElement {
            foreach (var e in blockList)
                foreach (var elem in F.opt(e as T))
                    f(elem);
        }

        public void withIndElement<T>(int ind, Act<T> f) where T : BlockBarElement {
            // Same as above for a single block by index; an index outside the list throws.
            foreach (var elem in F.opt(blockList[ind] as T))
                f(elem);
        }
    }
}
