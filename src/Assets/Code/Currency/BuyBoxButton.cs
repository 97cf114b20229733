using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>
  /// Prize-box button that switches between a lit, shaking look and a gray look as the coin balance
  /// changes.
  /// </summary>
  public class BuyBoxButton : MonoBehaviour {
    [SerializeField] private DOTweenAnimation shakeAnimation;
    [SerializeField] private ParticleSystem glitter;
    [SerializeField] private GameObject colorBox;
    [SerializeField] private GameObject grayBox;

    /// <summary>
    /// Subscribes to coins, so every balance change re-applies the look. Lit when the coins
    /// cover the price, an equal balance included.
    /// </summary>
    public BuyBoxButton init(IRxVal<int> coins, int lotteryBoxPrice) {
      coins.subscribe(amount => {
        var isCanBuy = amount >= lotteryBoxPrice;
        glitter.gameObject.SetActive(isCanBuy);
        colorBox.SetActive(isCanBuy);
        grayBox.SetActive(!isCanBuy);
        // Lit restarts the shake from its start; gray pauses it in place.
        if (isCanBuy) shakeAnimation.DORestart();
        else shakeAnimation.DOPause();
      });
      return this;
    }
  }
}
