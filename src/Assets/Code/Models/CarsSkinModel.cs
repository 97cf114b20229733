using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// One car the player may drive: unlocked once it is bought, permanently (kept in prefs) or for
  /// this session only.
  /// </summary>
  public class CarsSkinModel {
    public readonly CarSprites prefab;
    public readonly IPrefStoredPurchase purchaseInfo;
    /// <summary>In coins; the IAP's price until the world sets it.</summary>
    public int price;
    readonly IRxRef<bool> permanentlyUnlocked, temporarilyUnlocked = RxRef.a(false);
    public readonly IRxVal<bool> isUnlocked;

    CarsSkinModel(IPrefStoredPurchaseProvider iab, CarSprites prefab) {
      this.prefab = prefab;
      price = prefab.iapData.priceEuroCents;
      purchaseInfo = iab.getPurchase(prefab.iapData.skuForCurrentPlatform);
      permanentlyUnlocked = PrefVal.player.boolean($"car-unlocked|{prefab.name}", false).toRxRef();
      isUnlocked = purchaseInfo.everBeenPurchased.zip(permanentlyUnlocked, temporarilyUnlocked)
        .map(t => t._1 || t._2 || t._3);
    }

    public static CarsSkinModel create(IPrefStoredPurchaseProvider iab, CarSprites prefab) => new CarsSkinModel(iab, prefab);
    public static CarsSkinModel a(IPrefStoredPurchaseProvider iab, CarSprites prefab) => create(iab, prefab);

    public WorldCarType[] types => prefab.types;
    public IAP iapData => prefab.iapData;

    public void unlockPermanently() => permanentlyUnlocked.value = true;
    public void unlockTemporary() => temporarilyUnlocked.value = true;

    /// <summary>
    /// Buys the car for good: its price is taken from the coins; with too few coins nothing changes
    /// and this answers false.
    /// </summary>
    public bool buy(GameCoinsModel coins) {
      if (coins.coins < price) return false;
      coins.coins -= price;
      unlockPermanently();
      return true;
    }

    public override string ToString() => $"{nameof(CarsSkinModel)}[{prefab.name}, {nameof(price)}: {price}]";
  }
}
