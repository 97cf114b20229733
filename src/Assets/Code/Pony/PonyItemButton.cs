using Assets.Code.Screens;
using Assets.Code.Spine;
using UnityEngine;

namespace Assets.Code.Pony {
  /// <summary>
  /// A button of the pony's items: the item's atlas image in its colours, marks for an equipped or
  /// locked item (unlocked by buying, or by a video), and a sparkle when it is put on or off.
  /// </summary>
  public class PonyItemButton : MonoBehaviour {
    public enum LockType { UNLOCKED, LOCKED, LOCKED_WITH_AD }

    [SerializeField] SpineAtlasRenderer icon;
    [SerializeField] GameObject equipped, locked, lockedWithAd;
    [SerializeField] ParticleSystem sparkles;
    PonyCustomizeScreen.ItemWithColor _item;

    /// <summary>A button without an item (past the end of its tab) shows nothing.</summary>
    public PonyCustomizeScreen.ItemWithColor item {
      get => _item;
      set {
        _item = value;
        icon.gameObject.SetActive(value != null);
        if (value == null) {
          setLockType(LockType.UNLOCKED);
          return;
        }
        icon.setAtlasRegion(value.item.atlasRegion);
        icon.set2Colors(value.colorData.colorLight, value.colorData.colorDark);
        icon.setMaterialPrototype(value.colorData.material);
        icon.transform.localScale = Vector3.one * value.item.iconScale;
      }
    }

    public void setEquipped(bool equipped) => this.equipped.SetActive(equipped);

    public void setLockType(LockType lockType) {
      locked.SetActive(lockType == LockType.LOCKED);
      lockedWithAd.SetActive(lockType == LockType.LOCKED_WITH_AD);
    }

    public void sparkle() => sparkles.Play();
  }
}
