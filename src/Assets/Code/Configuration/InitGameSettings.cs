/*
 * Immutable pair of unsigned counts naming the level load at which the TLP config and the TLP ads
 * are initialised.
 */
using UnityEngine;

namespace Assets.Code.Configuration {
  public struct InitGameSettings {
    public readonly uint initTLPConfigAtNthLevelLoad;
    public readonly uint initTLPAdsAtNthLevelLoad;

    /// <summary>
    /// Parameters are spelled Tlp while fields are spelled TLP, so named arguments must use the
    /// parameter spelling.
    /// </summary>
    public InitGameSettings(uint initTlpConfigAtNthLevelLoad, uint initTlpAdsAtNthLevelLoad) {
      this.initTLPConfigAtNthLevelLoad = initTlpConfigAtNthLevelLoad;
      this.initTLPAdsAtNthLevelLoad = initTlpAdsAtNthLevelLoad;
    }

    public override string ToString() 
      => $"{nameof(InitGameSettings)}[{nameof(initTLPConfigAtNthLevelLoad)}: {initTLPConfigAtNthLevelLoad}, {nameof(initTLPAdsAtNthLevelLoad)}: {initTLPAdsAtNthLevelLoad}]";
  }
}
