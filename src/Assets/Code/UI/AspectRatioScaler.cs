/*
 * Scales UI content with the width of this RectTransform. Whenever its dimensions change, the
 * width is run through the utility remap between minWidth and maxWidth with target values
 * scaleFactor and 1. The result is clamped and applied as a uniform local scale to one target, or
 * to every target in an array.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using com.beltelor.TLPLib.Utilities;

namespace Assets.Code.UI {
    public class AspectRatioScaler : UIBehaviour {
        [SerializeField] private Transform target;
        [SerializeField] private float scaleFactor;
        [SerializeField] private float maxWidth;
        [SerializeField] private float minWidth;

        protected override void OnRectTransformDimensionsChange() {
            base.OnRectTransformDimensionsChange();

            var trans = (RectTransform)transform;

            // Clamp01 caps the factor at 1 and floors it at 0, whatever remap returns for widths
            // outside the minWidth–maxWidth range.
            var ratio = Mathf.Clamp01(trans.rect.width.remap(minWidth, maxWidth, scaleFactor, 1f));
            target.localScale = Vector3.one * ratio;
        }
    }

    public class AspectRatioScalerArray : UIBehaviour {
        [SerializeField] private Transform[] target;
        [SerializeField] private float scaleFactor;
        [SerializeField] private float maxWidth;
        [SerializeField] private float minWidth;

        protected override void OnRectTransformDimensionsChange() {
            base.OnRectTransformDimensionsChange();

            var trans = (RectTransform)transform;

            // Same computation as the single-target scaler. One shared factor is worked out per
            // change, then reused for each element.
            var ratio = Mathf.Clamp01(trans.rect.width.remap(minWidth, maxWidth, scaleFactor, 1f));
            // An empty array leaves nothing scaled. A null entry fails on its localScale
            // assignment.
            foreach (var tr in target) {
                tr.localScale = Vector3.one * ratio;
            }
        }
    }
}
