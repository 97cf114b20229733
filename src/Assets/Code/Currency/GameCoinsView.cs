/*
 * Shows a coin count that runs toward each new value instead of jumping to it. init wires the plus
 * icon and the buy click, then binds the coin stream so each change starts tweenCoins. tweenCoins
 * moves a shared RxRef one frame at a time, and a subscription on that RxRef writes every
 * intermediate value into the text. onBuyCoinsClicked is set only in init, so read it after init.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

using static com.beltelor.TLPLib.binding.Unity;
using Unit = com.beltelor.TLPLib.Functional.Unit;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code.Currency {
  public class GameCoinsView : MonoBehaviour {
    [SerializeField] [NotNull] RectTransform icon;
    [SerializeField] [NotNull] Text currencyText;
    [SerializeField] [NotNull] UIClickForwarder buyCoins;
    [SerializeField] [NotNull] GameObject plusIcon;
    readonly RxRef<int> currentCoinsDisplayed = new RxRef<int>(0);
    public Duration duration = 2.seconds();

    public IObservable<Unit> onBuyCoinsClicked { get; private set; }

    public Vector3 iconPosition => icon.position;

    public GameCoinsView init(
      [NotNull] IRxVal<int> viewCoins, [NotNull] IRxVal<bool> showPlusIcon
    ) {
      onBuyCoinsClicked = buyCoins.onClick;
      showPlusIcon.subscribe(plusIcon.SetActive);

      // Seeding the displayed value with the current coins keeps the first tween from counting up
      // from zero.
      currentCoinsDisplayed.value = viewCoins.value;
      currentCoinsDisplayed.subscribe(val => currencyText.text = val.ToString());
      
      bind(viewCoins, targetAmount => tweenCoins(currentCoinsDisplayed, targetAmount, duration));

      return this;
    }

    /// <summary>
    /// Interpolates in unscaled time from the value shown when the tween starts toward the target,
    /// so a zero time scale does not stall it. Example: start 100, target 200, 2 s; after 1 s
    /// progress is 0.5 and 150 is shown. The cast truncates, and Mathf.Lerp clamps progress at 1,
    /// so the target is reached exactly; the callback then reports false.
    /// </summary>
    public static Coroutine tweenCoins(Ref<int> currentCoinsDisplayed, int targetAmount, Duration duration) {
      var coinAmountStart = currentCoinsDisplayed.value;
      var durationS = duration.seconds;
      var animationProgress = 0.0f;
      return ASync.EveryFrame(() => {
        if (currentCoinsDisplayed.value == targetAmount) return false;
        animationProgress += Time.unscaledDeltaTime / durationS;
        currentCoinsDisplayed.value = (int) Mathf.Lerp(coinAmountStart, targetAmount, animationProgress);
        return true;
      });
    }

  }
}
