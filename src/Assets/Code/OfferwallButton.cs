/*
 * Shows the offerwall button only while the offerwall reports it is ready. A click while it is
 * shown reports an analytics event and then opens the offerwall.
 */
using Assets.Code.Init;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class OfferwallButton : MonoBehaviour {
    public UIClickForwarder button;
    public Image image;

    void Awake() {
      // Keeps the button hidden until init subscribes to the readiness signal.
      image.enabled = false;
    }

    public void init(
      GameHandledOfferwallFns gameHandled,
      Option<Texture2D> replacementTexture, LORVARELAnalytics analytics
    ) {
      foreach (var sprite in replacementTexture)
        image.replaceSpriteTexture(sprite);

      gameHandled.isReady.subscribe(ready => image.enabled = ready);
      button.onClick.subscribe(_ => {
        // A click on the hidden button does nothing, because the enabled image doubles as the
        // ready flag.
        if (!image.enabled) return;

        // ReSharper disable once RedundantArgumentDefaultValue
        analytics.report(new AE_UIButtonClick("Offerwall-click-fixed", null), skipWhitelist: false);
        gameHandled.show();
      });
    }
  }
}
