using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The promo bubble floating over the start and level finished screens; a tap on it opens the
  /// promo animation.
  /// </summary>
  public class JaltavanFloatingUnit : MonoBehaviour { }
}
