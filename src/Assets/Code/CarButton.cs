/*
 * Shows a car prefab as an icon inside a UI button. setCar destroys any previous instance, parents
 * the new one under the icon holder, moves it to the UI layer, scales it, optionally fills the
 * name label, then recenters it from its sprite bounds. Subclasses call setCarScale afterwards to
 * resize the icon, which reapplies the car's own scale factor.
 */
using System.Linq;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
    public class CarButton : MonoBehaviour {
        CarSprites car;
        public Text carName;
        public Transform iconParent;

        [SerializeField] UIDownScale _uiDownScale;
        public UIDownScale uiDownScale => _uiDownScale;

        public void setCar(CarSprites carPrefab) {
            if (car != null) Destroy(car.gameObject);
            // Falls back to this button's own transform when no icon holder is assigned.
            var parent = iconParent ? iconParent : transform;
            car = Instantiate(carPrefab);
            car.transform.SetParent(parent, false);
            car.gameObject.setLayerRecursively(SRLayers.UI);

            //trying to fix offset in car icons, it's not perfect
            setCarScale(30f);
            if (carName) {
                carName.text = carPrefab.iapData.defaultLanguageListing.title;
            }
            
            var renderers = car.gameObject.GetComponentsInChildren<SpriteRenderer>();
            if (renderers.Any()) {
                // The box starts with zero size at the car's pivot and grows over each sprite's
                // world-size rectangle, so the pivot always lies inside the result.
                var carBounds = new Bounds(car.transform.position, Vector3.zero);

#pragma warning disable LA1003 // Max 80 characters per line
                foreach (var r in renderers) {
                    // Sprite size in world units is pixel size divided by pixels per unit; both
                    // width and height here are multiplied by the x component of the world scale.
                    var carWidth = (r.sprite.rect.width / r.sprite.pixelsPerUnit) * r.transform.lossyScale.x; 
                    var carHeight = (r.sprite.rect.height / r.sprite.pixelsPerUnit) * r.transform.lossyScale.x;

                    var childTransformBounds = new Bounds(r.transform.position, new Vector3(carWidth, carHeight));
                    carBounds.Encapsulate(childTransformBounds);
                }
#pragma warning restore LA1003 // Max 80 characters per line

                var expectedCarArea = new Bounds(parent.position, new Vector3(3.5f, 2.2f));

                // This moves the car so the center of its combined sprite bounds sits on the
                // parent's position; only the center of the 3.5 by 2.2 box matters here, not its
                // size.
                car.transform.position += expectedCarArea.center - carBounds.center;
            }

            // The per-car icon offset is added after centering, in local space.
            car.transform.localPosition = car.transform.localPosition + (Vector3) this.car.iconOffset;
        }

        protected void setCarScale(float scale) {
            // For example, scale 30 with an icon scale factor of 0.5 gives a uniform local scale
            // of 15.
            car.transform.localScale = Vector3.one * scale * this.car.iconScaleFactor;
        }

        /// <summary>
        /// Draws the box as a rectangle in the XY plane with four debug lines that stay visible for
        /// ten seconds; p2 is the offset to the bottom-right corner.
        /// </summary>
        void debugDrawBounds2D(Bounds bounds, Color color) {
            var center = bounds.center;
            var eHalf = bounds.extents;
            var p2 = new Vector3(eHalf.x, -eHalf.y, eHalf.z);

            Debug.DrawLine(center + eHalf, center + p2, color, 10f);
            Debug.DrawLine(center - eHalf, center + p2, color, 10f);
            Debug.DrawLine(center - eHalf, center - p2, color, 10f);
            Debug.DrawLine(center + eHalf, center - p2, color, 10f);
        }
    }
}
