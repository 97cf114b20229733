using Spine.Unity;
using UnityEngine;
using DG.Tweening;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineAnimateOnlyVisible : MonoBehaviour {
    SkeletonAnimation skeletonAnimation;

    bool render = true;

    void Start() {
      skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// Runs every frame; if OnWillRenderObject did not run since the last LateUpdate, no camera
    /// drew it, so animation stops.
    /// </summary>
    void LateUpdate() {
      if (!render) {
        skeletonAnimation.enabled = false;
      }
      render = false;
    }

    /// <summary>
    /// A camera is about to draw this, so animation resumes before the next update.
    /// </summary>
    void OnWillRenderObject() {
      skeletonAnimation.enabled = true;
      render = true;
    }
  }
}
