/*
 * Plays one extra looping animation on its own animation state, separate from the skeleton
 * animation's state, and applies it to that skeleton on every local update at its own time scale;
 * the handler is removed on destroy.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace Assets.Code.Spine {
  public class SpineAnimationSecondTrack : MonoBehaviour {
    public SkeletonAnimation animation;

    [SpineAnimation]
    public string animationName;
    public float timeScale = 1;

    AnimationState state;

    void Start() {
      state = new AnimationState(animation.skeletonDataAsset.GetAnimationStateData());
      state.SetAnimation(0, animationName, true);
      animation.UpdateLocal += update;
    }

    void OnDestroy() {
      if (animation) animation.UpdateLocal -= update;
    }

    void update(ISkeletonAnimation renderer) {
      float delta = this.timeScale * Time.deltaTime;
      state.Update(delta);
      state.Apply(animation.Skeleton);
    }
  }
}
