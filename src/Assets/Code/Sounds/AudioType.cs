/*
 * Splits audio into two kinds: sound effects and music.
 */
namespace Assets.Code.Sounds {
  public enum AudioType {
    Sound,
    Music
  }
}
