/*
 * Scales a target so a design of fixed size fits inside this rect while keeping its aspect ratio,
 * recomputed each time the rect's size changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AspectRatioScalerNew : UIBehaviour {
    [SerializeField] RectTransform target;
    [SerializeField] float originalWidth;
    [SerializeField] float originalHeight;

    protected override void OnRectTransformDimensionsChange() {
        base.OnRectTransformDimensionsChange();
        // Each ratio says how many times the design is larger than the rect on one axis; for a
        // 1080x1920 design in a 540x1920 rect, w is 2 and h is 1.
        var w = originalWidth / ((RectTransform) transform).rect.width;
        var h = originalHeight / ((RectTransform) transform).rect.height;

        // Using the larger ratio makes the tighter axis fit, so the example gives a scale of 0.5
        // on all three axes.
        var newScale = 1f / Mathf.Max(w, h);
        target.localScale = Vector3.one * newScale;
    }
}
