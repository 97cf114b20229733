/*
 * Immutable holder for the coin price of a world, stored unsigned so it cannot be negative.
 */
using com.beltelor.TLPLib.Configuration;

namespace Assets.Code.Configuration {
  public struct WorldBuyScreen {
    public readonly uint worldCoinPrice;

    public WorldBuyScreen(
      uint worldCoinPrice
    ) {
      this.worldCoinPrice = worldCoinPrice;
    }

    public override string ToString() 
      => $"{nameof(WorldBuyScreen)}[{nameof(worldCoinPrice)}: {worldCoinPrice}, ]";
  }
}
