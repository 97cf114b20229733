using Assets.Code.Currency;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Pony {
  /// <summary>A tab of the pony's items: its icon, and whether it is the open tab.</summary>
  public class PonyTabButton : TabButton {
    [SerializeField] Image icon;

    public void setIcon(Sprite sprite) => icon.sprite = sprite;

    public void setActive(bool active) => selected = active;
  }
}
