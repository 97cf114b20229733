using Assets.Code.Screens;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Pony {
  /// <summary>
  /// One item of the pony in one colour: its skeleton slot and the index of its colour. Kept in
  /// prefs as "name|colorId".
  /// </summary>
  public struct PonyItemData {
    public readonly string name;
    public readonly int colorId;

    public PonyItemData(string name, int colorId) {
      this.name = name;
      this.colorId = colorId;
    }

    public PonyItemData(PonyCustomizeScreen.ItemWithColor item) : this(item.item.name, item.colorData.index) { }

    public static string serialize(PonyItemData item) => $"{item.name}|{item.colorId}";

    public static Option<PonyItemData> deserialize(string s) {
      var parts = s.Split('|');
      return parts.Length == 2 && int.TryParse(parts[1], out var colorId)
        ? F.some(new PonyItemData(parts[0], colorId)) : F.none<PonyItemData>();
    }
  }
}
