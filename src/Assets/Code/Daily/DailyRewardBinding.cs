/*
 * Holds inspector-assigned references for one daily reward cell: active and passive variants,
 * checkmarks, coin and box tier objects and a coin transfer binding, with no logic of its own.
 */
using System.Collections.Generic;
using Assets.Code.Currency;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {

  public class DailyRewardBinding : MonoBehaviour {
    public GameObject activeBackground;
    public GameObject passiveBackground;
    public Text dayTextActive;
    public Text dayTextPassive;
    public Text dayAmount;
    public GameObject checkmark;
    public GameObject checkmarkBox;
    public List<GameObject> coinRewardTiers;
    public List<GameObject> boxesRewardTiers;
    public CoinTransferBinding coinTransferBinding;
  }
}
