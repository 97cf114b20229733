using UnityEngine;
using Spine.Unity;

/// <summary>Applies the color from a SpriteRenderer component to the SkeletonRenderer this is attached to.</summary>
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineSpriteColor : MonoBehaviour {

	public SpriteRenderer spriteToGetColorFrom;

	void Update () {

		if (spriteToGetColorFrom) {
			var skeletonRenderer = GetComponent<SkeletonRenderer>();

            Color color = skeletonRenderer.skeleton.GetColor();
            // Only alpha is copied, so fades follow the sprite while the skeleton keeps its own
            // RGB.
            color.a = spriteToGetColorFrom.color.a;
            skeletonRenderer.skeleton.SetColor(color);
        }

	}
}
