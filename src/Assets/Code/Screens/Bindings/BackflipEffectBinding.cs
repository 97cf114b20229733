using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A race effect (a flip, a head crash, a star found): its animations play again from the start.</summary>
  public class BackflipEffectBinding : MonoBehaviour {
    [SerializeField] DOTweenAnimation[] animations;

    public void runAnimations() {
      gameObject.SetActive(true);
      foreach (var animation in animations) animation.DORestart();
    }
  }
}
