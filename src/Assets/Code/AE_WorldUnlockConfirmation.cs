/*
 * Reports a player's answer to unlocking a world as a Flurry event. It builds on the base event's
 * createParams and adds the world, the payment method, the answer and the price, all as strings.
 * Coins is the only payment method.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
  /// <summary>The player answered whether to unlock a world, and how it was to be paid.</summary>
  public class AE_WorldUnlockConfirmation : AE_DrasatorEvent {
    public enum Method { Coins }

    readonly string world;
    readonly Method method;
    readonly bool confirmed;
    readonly int price;

    public override string eventName => "World_Unlock_Confirmation";

    public AE_WorldUnlockConfirmation(string world, Method method, bool confirmed, int price) {
      this.world = world;
      this.method = method;
      this.confirmed = confirmed;
      this.price = price;
    }

    /// <summary>
    /// The answer is written as "Yes" or "No", and the method as its enum name, so Coins gives
    /// "Coins".
    /// </summary>
    public override IDictionary<string, string> flurryParams() =>
      createParams()
        .addAnd("world", world).addAnd("method", method.ToString())
        .addAnd("confirmed", confirmed ? "Yes" : "No").addAnd("price", price.ToString());
  }
}
