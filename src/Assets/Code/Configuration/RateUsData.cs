/*
 * Immutable holder for one Duration, the rate-us delay; ToString labels it RateUs.
 */
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Configuration {
  public struct RateUsData {
    public readonly Duration delayTime;

    public RateUsData(Duration delayTime) {
      this.delayTime = delayTime;
    }

    public override string ToString() 
      => $"RateUs[{nameof(delayTime)}: {delayTime}, ]";
  }
}
