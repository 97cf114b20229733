/*
 * Sets one slot's colour on the skeleton once at start, then calls LateUpdate so the renderer
 * rebuilds its mesh with that colour right away.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonRenderer))]
  public class SpineSlotColor : MonoBehaviour {
    [SpineSlot()]
    public string targetSlot;

    public Color color = Color.white;

    void Start() {
      SkeletonRenderer sr = GetComponent<SkeletonRenderer>();
      sr.skeleton.FindSlot(targetSlot).SetColor(color);
      sr.LateUpdate();
    }
  }
}
