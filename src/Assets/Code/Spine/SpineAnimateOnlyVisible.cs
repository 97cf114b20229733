/*
 * Turns the skeleton animation off while no camera renders the object: LateUpdate clears a flag
 * that OnWillRenderObject sets, so a frame with no render call disables animation until the object
 * is drawn again.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineAnimateOnlyVisible : MonoBehaviour {
    SkeletonAnimation skeletonAnimation;

    bool rendered = true;

    void Start() {
      skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    void LateUpdate() {
      if (!rendered) {
        skeletonAnimation.enabled = false;
      }
      rendered = false;
    }

    void OnWillRenderObject() {
      skeletonAnimation.enabled = true;
      rendered = true;
    }
  }
}
