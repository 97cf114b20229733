using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Screens.Coins;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// The coins part of a version: the coin packs it sells, the coin and energy counters, the shop
  /// and the daily rewards screen.
  /// </summary>
  public class CurrencyModule : MonoBehaviour {
    public List<IAPWithAmountAndExtraAmount> buyCoins;
    public GameCoinsView gameCoinsView;
    public GameEnergyView GameEnergyView;
    public ShopScreen shopScreen;
    public DailyRewards dailyRewards;
  }
}
