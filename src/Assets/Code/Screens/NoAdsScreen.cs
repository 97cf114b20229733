/*
 * A screen that adds nothing to the item unlock screen it extends.
 */
using Assets.Code.Screens.Unlock;

namespace Assets.Code.Screens {
  public class NoAdsScreen : ItemUnlockScreen {}
}
