/*
 * Wires the settings controls to their actions and stored settings. init must run before the
 * buttons do anything.
 */
using Assets.Code.Init;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Screens.Bindings;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// Settings screen with close, the music and sounds toggles, a redeem-code row and a
  /// restore-purchases button.
  /// </summary>
  public class SettingsScreen : Screen {
    public UIClickForwarder restorePurchases, redeemCode, close;
    public ToggleBinding music, sounds;
    [SerializeField] GameObject redeemCodeLine;
    public InputField redeemField;

    public void init(Option<BatchOps> batch, ITLPIAB iab) {
      // The restore button starts hidden and is shown only on Android, once billing support is
      // known to be present.
      restorePurchases.gameObject.SetActive(false);
      if (AppUtils.targetPlatform == AppTargetPlatform.ANDROID) {
        iab.billingSupported.onComplete(iabOpt => {
          foreach(var supportedIab in iabOpt) {
            // The click handler is attached only when billing is supported, so a hidden button
            // never has one.
            restorePurchases.onClick.subscribe(_ => {
              analytics.report(new AE_UIButtonClick("Restore purchases"));
              supportedIab.restorePurchases();
            });
          }
          restorePurchases.gameObject.SetActive(iabOpt.isDefined);
        });
      }
      close.onClick.subscribe(_ => eventStream.push(Events.ScreenEventBackClicked.once));
      bind(music, Settings.musicEnabled);
      bind(sounds, Settings.soundsEnabled);
      redeemField.text = "";
      // The redeem row is shown only off Android and only when a batch is given.
      redeemCodeLine.gameObject.SetActive(
        AppUtils.targetPlatform != AppTargetPlatform.ANDROID && batch.isDefined
      );
    }

    /// <summary>A toggle turns its setting over, and shows whether it is on.</summary>
    void bind(ToggleBinding toggle, IRxRef<bool> setting) {
      toggle.uiClick.subscribe(_ => setting.value = !setting.value);
      // Setting changes update the toggle, and the subscription is tied to the toggle object.
      setting.subscribeWhileAlive(toggle, toggle.setEnabled);
    }
  }
}
