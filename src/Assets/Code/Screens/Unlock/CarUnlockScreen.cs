/*
 * Adds a buy-with-coins button, a coin price and a chest image to the item unlock screen.
 */
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class CarUnlockScreen : ItemUnlockScreen, IHasBuyWithCoinsButton {
    [SerializeField] UIClickForwarder _buyWithCoins;
    [SerializeField] Text _coinPrice;
    [SerializeField] Image _chestImage;
    public UIClickForwarder buyWithCoins {get { return _buyWithCoins; }}
    public Text coinPrice { get { return _coinPrice; } }
    public Image ChestImage {
      get { return _chestImage; }
    }

    /// <summary>
    /// The coin button counts by its own active flag, not by whether its parents are visible.
    /// </summary>
    public override bool hasActiveButtons => 
      base.hasActiveButtons || _buyWithCoins.gameObject.activeSelf;
  }
}
