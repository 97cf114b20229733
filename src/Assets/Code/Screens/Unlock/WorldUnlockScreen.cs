/*
 * Unlock screen for a world. On each enable it sets its price from the selected world's purchase
 * info, and it exposes its buy-with-coins button and price text for IHasBuyWithCoinsButton. It
 * reports active buttons when the base does or when the coin button's own object is active.
 */
using static Assets.Code.Endless.PlayerMissions;
using com.beltelor.TLPLib.Components;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : ItemUnlockScreenWithAds, IMB_OnEnable, IHasBuyWithCoinsButton {
    [SerializeField, UsedImplicitly] UIClickForwarder _buyWithCoins;
    [SerializeField, UsedImplicitly] Text _coinPrice;
    public void OnEnable() {
      setItemPrice(selectedWorld.value.purchaseInfo);
    }

    // IHasBuyWithCoinsButton
    public UIClickForwarder buyWithCoins => _buyWithCoins;
    public Text coinPrice => _coinPrice;
    public override bool hasActiveButtons => base.hasActiveButtons || _buyWithCoins.gameObject.activeSelf;
  }
}
