/*
 * Store-value event whose name appends the pack size, so PackSize.C yields "Buy_Coins_PackC"; the
 * levels and IAP value go to the base class.
 */
using JetBrains.Annotations;

namespace Assets.Code {
  public class AE_BuyCoinsPack : AE_StoreEventValue {
    [NotNull] private readonly PackSize packSize;

    public override string eventName => "Buy_Coins_Pack" + packSize;

    public AE_BuyCoinsPack(int levelsCompleted, int iapValue, PackSize packSize) : base(
      levelsCompleted, iapValue) {
      this.packSize = packSize;
    }

    public enum PackSize {
      A, B, C
    }
  }
}
