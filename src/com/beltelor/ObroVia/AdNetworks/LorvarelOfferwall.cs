/*
 * Describes an ad network's offerwall as one of two sets of actions held in an Either. On the
 * Left, GameHandledOfferwallFns pairs a reactive readiness flag with a show action for the game's
 * own button. On the Right, SdkHandledOfferwallFns gives enable and disable actions for an SDK
 * that shows the wall itself. Every field is readonly.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// An ad network's offerwall: either the game shows it from its own button, or the network's SDK
  /// shows it by itself while enabled.
  /// </summary>
  public class LorvarelOfferwall {
    public readonly AdNetwork network;
    public readonly Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns;

    public LorvarelOfferwall(AdNetwork network, Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) {
      this.network = network;
      this.fns = fns;
    }

    /// <summary>
    /// Builds a new offerwall for the same network with other actions, and this instance stays as
    /// it was.
    /// </summary>
    public LorvarelOfferwall withFns(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) =>
      new LorvarelOfferwall(network, fns);

    public override string ToString() => $"{nameof(LorvarelOfferwall)}[{network}, {fns}]";
  }

  public class GameHandledOfferwallFns {
    public readonly AdNetwork network;
    /// <summary>
    /// A reactive value that can be observed to show the game's offerwall button only while the
    /// wall is ready.
    /// </summary>
    public readonly IRxVal<bool> isReady;
    public readonly Action show;

    public GameHandledOfferwallFns(AdNetwork network, IRxVal<bool> isReady, Action show) {
      this.network = network;
      this.isReady = isReady;
      this.show = show;
    }
  }

  public class SdkHandledOfferwallFns {
    public readonly AdNetwork network;
    public readonly Action enable, disable;

    public SdkHandledOfferwallFns(AdNetwork network, Action enable, Action disable) {
      this.network = network;
      this.enable = enable;
      this.disable = disable;
    }
  }
}
