/*
 * Lets unlock screens expose a buy-with-coins button with its price text, or a buy-whole-game
 * button.
 */
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;

namespace Assets.Code.Screens.Unlock {
  public interface IHasBuyWithCoinsButton {
    UIClickForwarder buyWithCoins { get; }
    
    Text coinPrice { get; }
  }
  
  public interface IHasBuyWholeGameButton {
    UIClickForwarder buyAllContent { get; }
  }
}
