using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Screens;
using Assets.Code.Spine;
using com.beltelor.TLPLib.Data;
using Spine.Unity;

namespace Assets.Code.Pony {
  /// <summary>
  /// What the pony wears: its items by skeleton slot, each in a colour of the customize screen's
  /// colour tabs. Kept in prefs; applied to a skeleton from its setup pose, where the item slots
  /// are empty.
  /// </summary>
  public class PonySkin {
    /// <summary>
    /// Item categories: the slot name without its trailing number ("galva_2" and "galva2" are of
    /// "galva"). The "galva" items are worn one at a time or none; the skeleton's other slot names
    /// are asset data not in this source, so each of their items goes on and off by itself.
    /// </summary>
    public static readonly ImmutableHashSet<string> mustContainExactlyOne = ImmutableHashSet<string>.Empty;
    public static readonly ImmutableHashSet<string> canContainOneOrZero = ImmutableHashSet.Create("galva");

    readonly List<PonyCustomizeScreen.ColorTabData> colors;
    readonly PrefVal<ImmutableHashSet<PonyItemData>> pref =
      PrefVal.player.hashSet<PonyItemData>("pony-skin", PonyItemData.serialize, PonyItemData.deserialize);

    public readonly Dictionary<string, PonyItemData> activeItems = new Dictionary<string, PonyItemData>();

    public PonySkin(List<PonyCustomizeScreen.ColorTabData> colors) { this.colors = colors; }

    public static string getItemCategory(string itemName) => itemName.TrimEnd("0123456789_".ToCharArray());

    public void readPrefs() {
      activeItems.Clear();
      foreach (var item in pref.value) activeItems[item.name] = item;
    }

    public void savePrefs() => pref.value = activeItems.Values.ToImmutableHashSet();

    /// <summary>The default pony wears nothing.</summary>
    public void resetToDefault() => activeItems.Clear();

    public bool containsItem(string name, int colorId) => activeItems.TryGetValue(name, out var item) && item.colorId == colorId;

    public void setItem(string name, int colorId) => activeItems[name] = new PonyItemData(name, colorId);

    public void removeItem(string name) => activeItems.Remove(name);

    public void removeWithPrefix(string prefix) {
      foreach (var name in activeItems.Keys.Where(n => n.StartsWith(prefix)).ToList()) activeItems.Remove(name);
    }

    /// <summary>
    /// Each item shows its slot's attachment (named as the slot) tinted with its colour's light and
    /// dark colours, and drawn with its colour's material where it has one.
    /// </summary>
    public void apply(SkeletonAnimation animation) {
      var skeleton = animation.skeleton;
      skeleton.SetSlotsToSetupPose();
      foreach (var item in activeItems.Values) {
        var color = colors[item.colorId];
        skeleton.SetAttachment(item.name, item.name);
        var slot = skeleton.FindSlot(item.name);
        slot.SetColor(color.colorLight);
        slot.R2 = color.colorDark.r;
        slot.G2 = color.colorDark.g;
        slot.B2 = color.colorDark.b;
        if (color.material) SpineAttachmentMaterial.attachmentUpdateMaterial(slot.Attachment, color.material);
      }
    }
  }
}
