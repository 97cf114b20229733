/*
 * Relays the current level finished screen's events through subjects held by this forwarder, so
 * subscribers listen to the forwarder's streams rather than to a screen's. initScreen links the
 * current screen's interstitial and incentivized ad requests, and for the Drasator kind also its
 * button taps, to these subjects. It returns one subscription that undoes all those links. refresh
 * hands the race results straight to the current screen.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>
  /// Forwards the level finished screen of the selected world; its ad requests and button taps
  /// reach the subscribers here, whichever world's screen is current.
  /// </summary>
  public class LevelFinishedScreenForwarder : ScreenForwarder<LevelFinishedScreenBase> {
    /// <summary>
    /// While a screen is linked, each of its interstitial requests is pushed on here.
    /// </summary>
    readonly Subject<Unit> _showInterstitial = new Subject<Unit>();
    public com.beltelor.TLPLib.Reactive.IObservable<Unit> showInterstitial => _showInterstitial;

    /// <summary>
    /// The screen's promise is passed along unchanged, so the subscriber that handles the request
    /// completes the promise of the screen that asked.
    /// </summary>
    readonly Subject<Promise<Option<Future<bool>>>> _showIncentivized =
      new Subject<Promise<Option<Future<bool>>>>();
    public com.beltelor.TLPLib.Reactive.IObservable<Promise<Option<Future<bool>>>> showIncentivized =>
      _showIncentivized;

    readonly Subject<AE_RaceEndTap.ButtonTap> _buttonTapped = new Subject<AE_RaceEndTap.ButtonTap>();
    public com.beltelor.TLPLib.Reactive.IObservable<AE_RaceEndTap.ButtonTap> buttonTapped => _buttonTapped;

    protected override string screenName => "Level Finished";

    protected override LevelFinishedScreenBase getScreen(WorldModel world) =>
      world.binding.levelFinishedScreenPrefab;

    protected override ISubscription initScreen() {
      // Only a LevelFinishedScreenDrasator has button taps; for other screens the cast gives null,
      // and the empty subscription keeps a null out of the unsubscribe loop.
      var subs = new[] {
        currentScreen.showInterstitial.subscribe(_showInterstitial.push),
        currentScreen.showIncentivized.subscribe(_showIncentivized.push),
        (currentScreen as LevelFinishedScreenDrasator)?.buttonTapped.subscribe(_buttonTapped.push)
          ?? Subscription.empty
      };
      // Once this is unsubscribed, events from this screen no longer reach the subjects.
      return new Subscription(() => { foreach (var sub in subs) sub.unsubscribe(); });
    }

    public void refresh(
      LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
      Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl, Option<uint> nextWorldUnlocked,
      Action<bool, bool> onExit
    ) => currentScreen.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);
  }
}
