namespace Assets.Code.Screens.Coins {
  /// <summary>The shop: coin packs and energy refills, opened over the menus or the race.</summary>
  public class ShopScreen : Screen { }
}
