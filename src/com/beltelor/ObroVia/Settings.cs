using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// The player's switches, kept in prefs: music and sounds start on, the accelerometer (tilt)
  /// controls off.
  /// </summary>
  public static class Settings {
    public static readonly IRxRef<bool> musicEnabled = PrefVal.player.boolean("settings-music-enabled", true).toRxRef();
    public static readonly IRxRef<bool> soundsEnabled = PrefVal.player.boolean("settings-sounds-enabled", true).toRxRef();
    public static readonly IRxRef<bool> accelerometerControls =
      PrefVal.player.boolean("settings-accelerometer-controls", false).toRxRef();
  }
}
