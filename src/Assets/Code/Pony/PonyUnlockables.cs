using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Pony {
  /// <summary>The pony's items that the player has unlocked, each in its colour, kept in prefs.</summary>
  public class PonyUnlockables {
    readonly PrefVal<ImmutableHashSet<PonyItemData>> unlocked;

    public PonyUnlockables(string prefKey) {
      unlocked = PrefVal.player.hashSet<PonyItemData>(prefKey, PonyItemData.serialize, PonyItemData.deserialize);
    }

    public bool isUnlocked(PonyItemData item) => unlocked.value.Contains(item);

    public void unlock(PonyItemData item) => unlocked.value = unlocked.value.Add(item);
  }
}
