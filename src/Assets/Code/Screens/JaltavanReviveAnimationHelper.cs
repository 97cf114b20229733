using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The promo animation prefab of the revive screen, held by the screens binding.</summary>
  public class JaltavanReviveAnimationHelper : MonoBehaviour { }
}
