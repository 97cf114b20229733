/*
 * Immutable coin-economy settings: the lottery prices, the coin price of a world, and the screens
 * listed for showing a buy box.
 */
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using Config = com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  public struct CoinsSettings {
    public readonly Lottery lottery;
    public readonly int worldCoinPrice;
    /// <summary>
    /// Holds ScreensEnum values; an empty array lists no screens.
    /// </summary>
    public readonly ImmutableArray<ScreensEnum> screensToShowBuyBox;

    public CoinsSettings(
      Lottery lottery, int worldCoinPrice,
      ImmutableArray<ScreensEnum> screensToShowBuyBox
    ) {
      this.lottery = lottery;
      this.worldCoinPrice = worldCoinPrice;
      this.screensToShowBuyBox = screensToShowBuyBox;
    }

    public override string ToString() {
      return "CoinsSettings" + "[" + ("lottery" + ": " + lottery + ", ") + ("worldCoinPrice" + ": " + worldCoinPrice + ", ") + ("screensToShowBuyBox" + ": " + screensToShowBuyBox + ", ") + "]";
    }

    /// <summary>
    /// Lottery prices, both plain ints: the price of a box and the price of an additional car. No
    /// range check happens on either.
    /// </summary>
    public struct Lottery {
      public readonly int boxPrice;
      public readonly int additionalCarPrice;

      public Lottery(int boxPrice, int additionalCarPrice) {
        this.boxPrice = boxPrice;
        this.additionalCarPrice = additionalCarPrice;
      }

      public override string ToString() 
        => $"{nameof(Lottery)}[{nameof(boxPrice)}: {boxPrice}, {nameof(additionalCarPrice)}: {additionalCarPrice}]";
    }
  }
}
