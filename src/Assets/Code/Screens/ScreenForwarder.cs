/*
 * A screen that rebuilds its content whenever the selected world changes. On each world, it
 * cancels the last subscription, destroys the old content, creates new content from the prefab
 * that getScreen picks, and initializes it. It also caches the content's tick elements and hands
 * the content to screenAction. Ticks and back presses go to the current content.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public abstract class ScreenForwarder<Scr> : Screen where Scr : ForwardedScreen {
    [System.NonSerialized] public Scr    currentScreen;
    IScreenElementTick[]          tickElements = new IScreenElementTick[0];

    protected abstract Scr getScreen(WorldModel world);
    protected abstract ISubscription initScreen();
    protected abstract string screenName { get; }

    protected override void init() {
      baseScreenName = screenName;

      var lastSub = Option<ISubscription>.None;
      selectedWorld.subscribe(w => {
        // destroy previous sub
        foreach (var sub in lastSub) sub.unsubscribe();

        // destroy current screen
        if (currentScreen) Destroy(currentScreen.gameObject);

        // Order matters here: initScreen runs only after currentScreen holds the new, initialized
        // content, and its subscription is kept so the next world can cancel it.
        currentScreen = Instantiate(getScreen(w));
        currentScreen.transform.SetParent(transform, false);
        currentScreen.init(selectedWorld.value, eventStream, analytics, gameConfig, boostType, dialogFactory);

        lastSub = initScreen().some();

        // Passing true includes inactive children, so elements that are hidden now still get
        // ticked.
        tickElements = currentScreen.GetComponentsInChildren<IScreenElementTick>(true);

        screenAction(currentScreen);
      });
    }

    public override void tick() {
      foreach (var e in tickElements) e.tick();
    }

    public override bool handleBack() { return currentScreen.handleBack(); }
  }
}
