using UnityEngine;
using Spine.Unity;

/// <summary>Applies the color from a SpriteRenderer component to the SkeletonRenderer this is attached to.</summary>
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineSpriteColor : MonoBehaviour {

	public SpriteRenderer spriteToGetColorFrom;

	void Update () {

		if (spriteToGetColorFrom) {
			var me = GetComponent<SkeletonRenderer>();

            Color tmp = me.skeleton.GetColor();
            // Only alpha is copied, so fades follow the sprite while the skeleton keeps its own
            // RGB.
            tmp.a = spriteToGetColorFrom.color.a;
            me.skeleton.SetColor(tmp);
        }

	}
}
