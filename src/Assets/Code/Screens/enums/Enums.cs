/*
 * Names mascot animation triggers, and each screen kind from Start to Currency.
 */
namespace Assets.Code.Screens.enums {
  public enum MascotTriggers { talk, jump, scale, eyes, sad }

  public enum ScreensEnum {
    Start, CarSelect, LevelSelect,
    WorldSelect, WorldUnlock,
    CarUnlock, NoAds,
    Play, LevelFinished,
    Loading,
    ParentalGate,
    Settings,
    Lottery,
    Currency
  }
}
