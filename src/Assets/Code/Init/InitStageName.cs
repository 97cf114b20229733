/*
 * Names the startup stages, listed from fetching and parsing configs through models, ads, screens
 * and purchases to a final GC.
 */
namespace Assets.Code.Init {
  public enum InitStageName {
    StartFetchConfigs,
    WaitingForConfigs,
    ParsingGameConfig,
    InitObroVia,
    MiscInit,
    ModelsInit,
    BatchInit,
    LORVARELAdsInit,
    MainInitAds,
    MainInitScreens,
    MainInitPurchases,
    MainInitRest,
    GC
  }
}
