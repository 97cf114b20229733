/*
 * Turns screen display names into screen enum values. A forwarder name maps to the same value as
 * its plain screen, so "Car Select Forwarder" gives CarSelect. Names must match exactly.
 * parseScreensEnumE returns an error message for an unknown name, and parseScreensEnum keeps only
 * the value as an option.
 */
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.enums {
  public static class ScreensEnumExts {
    public static Option<ScreensEnum> parseScreensEnum(this string name) => parseScreensEnumE(name).rightValue;
    
    public static Either<string, ScreensEnum> parseScreensEnumE(this string name) =>
      name == "Start" ? Either<string, ScreensEnum>.Right(ScreensEnum.Start) :
      name == "Car Select" ? Either<string, ScreensEnum>.Right(ScreensEnum.CarSelect) :
      name == "Car Select Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.CarSelect) :
      name == "Level Select" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelSelect) :
      name == "Level Select Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelSelect) :
      name == "World Select" ? Either<string, ScreensEnum>.Right(ScreensEnum.WorldSelect) :
      name == "World Unlock" ? Either<string, ScreensEnum>.Right(ScreensEnum.WorldUnlock) :
      name == "No Ads" ? Either<string, ScreensEnum>.Right(ScreensEnum.NoAds) :
      name == "Play" ? Either<string, ScreensEnum>.Right(ScreensEnum.Play) :
      name == "Level Finished" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelFinished) :
      name == "Level Finished Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelFinished) :
      name == "Parental Gate" ? Either<string, ScreensEnum>.Right(ScreensEnum.ParentalGate) :
      name == "Settings" ? Either<string, ScreensEnum>.Right(ScreensEnum.Settings) :
      name == "Lottery" ? Either<string, ScreensEnum>.Right(ScreensEnum.Lottery) :
      name == "Currency Dialogs" ? Either<string, ScreensEnum>.Right(ScreensEnum.Currency) :
      Either<string, ScreensEnum>.Left($"Unkown screen name '{name}'");
  }
}
