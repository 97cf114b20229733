using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineRandomSkin : MonoBehaviour {
    void Start() {
      SkeletonAnimation sa = GetComponent<SkeletonAnimation>();
      ExposedList<Skin> skins = sa.skeleton.data.skins;
      // The upper bound is exclusive and skin 0 is skipped, unless it is the only skin.
      int skinID = skins.Count > 1 ? UnityEngine.Random.Range(1, skins.Count) : 0;
      SkeletonData sd = sa.skeleton.data;
      // A new skeleton so the skin change does not touch other instances sharing the data.
      sa.skeleton = new Skeleton(sd);
      sa.skeleton.SetSkin(skins.Items[skinID]);
    }
  }
}
