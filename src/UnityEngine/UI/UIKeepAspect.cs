using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /** Component used to keep an aspect ratio on a UI element
     * Usage example: add the component to a UI element which has a Text component
     * as a child. This will make the text fit the aspect ratio defined by the size
     * of the object at the moment of starting the app, will always keeping the
     * height or width to a certain proportion.
     */
    [AdvancedInspector.AdvancedInspector]
    [RequireComponent(typeof(RectTransform))]
    public class UIKeepAspect : UIBehaviour
    {
        /// <summary>
        /// Inspector button: records the current width/height as the ratio to keep. A 200x100 rect
        /// gives 2; a zero height gives an infinite or NaN ratio.
        /// </summary>
        [AdvancedInspector.Inspect]
        private void calculateRatio()
        {
            RectTransform rt = GetComponent<RectTransform>();
            ratio = rt.rect.width / rt.rect.height;
        }

        public enum Type
        {
            RESIZE_WIDTH,
            RESIZE_HEIGHT
        }

        public float ratio = 1;
        public Type resizeType;

        private RectTransform rt;

        /// <summary>
        /// Runs whenever the rect changes size, so the kept axis follows the other one on every
        /// layout pass.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            if (rt == null) // hack to avoid an unity error
                rt = GetComponent<RectTransform>();

            Vector2 sizeDelta = rt.sizeDelta;

            // Writes through sizeDelta, so the result depends on anchors: with stretched anchors
            // sizeDelta is an offset, not the full size.
            if (resizeType == Type.RESIZE_HEIGHT)
                sizeDelta.y = rt.rect.width / ratio;
            else if (resizeType == Type.RESIZE_WIDTH)
                sizeDelta.x = rt.rect.height * ratio;

            // Setting sizeDelta may raise this callback again; the second pass computes the same
            // size, so it settles.
            rt.sizeDelta = sizeDelta;
        }
    }

    /// <summary>
    /// Scales the whole element by how far its width or height has moved from a stored target size,
    /// instead of resizing it.
    /// </summary>
    [AdvancedInspector.AdvancedInspector]
    [RequireComponent(typeof(RectTransform))]
    public class UIScaleOnChage : UIBehaviour
    {
        /// <summary>
        /// Inspector button: stores the current size on the chosen axis as the size that means
        /// scale 1.
        /// </summary>
        [AdvancedInspector.Inspect]
        private void calculateTarget()
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (constraintType == Type.ON_WIDTH)
                target = rt.rect.width;
            else
                target = rt.rect.height;
        }

        public enum Type
        {
            ON_WIDTH,
            ON_HEIGHT
        }

        public float target = 1;
        public Type constraintType;

        private RectTransform rt;

        protected override void OnRectTransformDimensionsChange()
        {
            if (rt == null) // hack to avoid an unity error
                rt = GetComponent<RectTransform>();

            float scale;

            // With target 100 and a width of 150 the scale is 1.5. A target of 0 gives an infinite
            // scale.
            if (constraintType == Type.ON_WIDTH)
                scale = rt.rect.width / target;
            else
                scale = rt.rect.height / target;

            transform.localScale = Vector3.one * scale;
        }
    }
}
