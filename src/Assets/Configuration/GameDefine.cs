/*
 * Lists game defines: two unlock-all flags, a pony flag, and platform or store flags.
 */
namespace Assets.Configuration {
  public enum GameDefine {
    ALL_WORLDS_UNLOCKED,
    ALL_CONTENT_UNLOCKED,
    GAME_PONY,
    UNITY_WILDTANGENT,
    AMAZON,
    _9APPS,
  }
}
