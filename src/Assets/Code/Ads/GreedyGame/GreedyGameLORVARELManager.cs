using System;
using Code.Ads.GreedyGame;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Once GreedyGame's campaign is available, fetches the units this game shows and hands them to
  /// the places that show them: the main logo, the UI top bar and the float units of the screens.
  /// </summary>
  public class GreedyGameLORVARELManager {
    /// <summary>A float unit's picture; clicking it opens its engagement window.</summary>
    public class FloatUnit {
      public readonly Texture2D texture;
      readonly Action onClick;

      public FloatUnit(Texture2D texture, Action onClick) {
        this.texture = texture;
        this.onClick = onClick;
      }

      public void clicked() => onClick();
    }

    public readonly Future<Texture2D> mainLogoF;
    /// <summary>Whether a native unit's texture has arrived.</summary>
    public bool nativeAdsAvailable { get; private set; }

    public GreedyGameLORVARELManager(GreedyGameInstance instance, GreedyGameValues values) {
      mainLogoF = Future<Texture2D>.async(out var mainLogoP);
      var agent = instance.agent;

      void native(GreedyGameNativeUnitId id, Act<Texture2D> gotTexture) =>
        agent.getNativeUnitTexture(id.value, (_, texture) => {
          nativeAdsAvailable = true;
          gotTexture(texture);
        });

      void floatUnit(string id, Promise<FloatUnit> promise) {
        if (string.IsNullOrWhiteSpace(id)) return;
        agent.getFloatUnitTexture(id, (_, texture) =>
          promise.tryComplete(new FloatUnit(texture, () => agent.showEngagementWindow(id)))
        );
      }

      instance.listener.available.onComplete(available => {
        if (!available) return;
        foreach (var id in values.mainLogoUnitId) native(id, t => mainLogoP.tryComplete(t));
        foreach (var id in values.uiTopBarNativeUnitId) native(id, t => GreedyGameUITopBar.fetched.tryComplete(t));
        floatUnit(values.floatUnitIdStart, GreedyGameFloatUnitStart.fetched);
        floatUnit(values.floatUnitIdLevelSelect, GreedyGameFloatUnitLevelSelect.fetched);
        floatUnit(values.floatUnitIdCarSelect, GreedyGameFloatUnitCarSelect.fetched);
        floatUnit(values.floatUnitIdFinish, GreedyGameFloatUnitLevelFinish.fetched);
      });
    }

    public override string ToString() => $"{nameof(GreedyGameLORVARELManager)}[{nameof(nativeAdsAvailable)}: {nativeAdsAvailable}]";
  }
}
