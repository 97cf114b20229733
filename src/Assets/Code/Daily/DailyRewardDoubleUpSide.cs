/*
 * Sets up one side of a daily reward double-up choice from serialized UI references. Constructing
 * Init does all the work at once. It sets the amount text and shows a single coin pile. It then
 * uses isRightSide to switch on the x2 label and watch-video object for the right side, or the
 * collect object for the left. Finally it routes the button's clicks to onButtonClick.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
  public class DailyRewardDoubleUpSide : MonoBehaviour {
    [UsedImplicitly, SerializeField, NotNull]
    private UIClickForwarder button;

    [UsedImplicitly, SerializeField, NotNull, NonEmpty]
    private List<GameObject> coinPiles;

    [UsedImplicitly, SerializeField, NotNull]
    private Text x2;

    [UsedImplicitly, SerializeField, NotNull]
    private Text amount;

    [UsedImplicitly, SerializeField, NotNull]
    private GameObject collect;

    [UsedImplicitly, SerializeField, NotNull]
    private GameObject watchVideo;

    public class Init {
      /// <summary>
      /// Init is nested inside DailyRewardDoubleUpSide, so it can write the private serialized
      /// fields of backing directly.
      /// </summary>
      public Init(DailyRewardDoubleUpSide backing, Action onButtonClick, int coinPile, string text, bool isRightSide) {
        backing.x2.gameObject.SetActive(isRightSide);
        backing.amount.text = text;
        backing.coinPiles.ForEach(pile => pile.SetActive(false));
        // coinPile must be a valid index into coinPiles, otherwise an out-of-range exception is
        // thrown; all other piles are hidden first.
        backing.coinPiles[coinPile].SetActive(true);
        backing.collect.SetActive(!isRightSide);
        backing.watchVideo.SetActive(isRightSide);

        // Each construction adds a subscription, and the click argument is discarded.
        backing.button.onClick.subscribe(_ => onButtonClick());
      }
    }
  }
}
