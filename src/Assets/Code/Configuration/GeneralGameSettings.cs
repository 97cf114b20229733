/*
 * Immutable app-wide flags for banners, offerwalls and start-screen buttons. They say whether to
 * always refresh the banner, which screens show a banner, and which offerwall options apply per
 * screen. They also say whether the start screen shows more-games and rate-us entries.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Configuration {
  public struct GeneralGameSettings {
    public readonly bool alwaysRefreshBanner;
    public readonly bool startScreenMoreGamesEnabled;
    public readonly bool startScreenRateUsEnabled;
    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    /// <summary>
    /// Keyed by screen, with each value's shouldShowOfferwall deciding that screen's offerwall. The
    /// struct holds the dictionary by reference, so every copy of this struct shares the same
    /// entries, and a change made through one copy is seen by all.
    /// </summary>
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;

    public GeneralGameSettings(
      bool alwaysRefreshBanner,
      ImmutableArray<ScreensEnum> showBannerScreens,
      Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens,
      bool startScreenMoreGamesEnabled,
      bool startScreenRateUsEnabled
    ) {
      this.alwaysRefreshBanner = alwaysRefreshBanner;
      this.showBannerScreens = showBannerScreens;
      this.showOfferwallScreens = showOfferwallScreens;
      this.startScreenMoreGamesEnabled = startScreenMoreGamesEnabled;
      this.startScreenRateUsEnabled = startScreenRateUsEnabled;
    }


    public override string ToString() {
      return "GeneralGameSettings" + "[" + ("alwaysRefreshBanner" + ": " + alwaysRefreshBanner + ", ") + ("showBannerScreens" + ": " + showBannerScreens.mkStringEnum() + ", ") + ("showOfferwallScreens" + ": " + showOfferwallScreens.mkStringEnum() + ", ") + ("startScreenMoreGamesEnabled" + ": " + startScreenMoreGamesEnabled + ", ") + ("startScreenRateUsEnabled" + ": " + startScreenRateUsEnabled + ", ") + "]";
    }
  }
}
