/*
 * Adds a watch-ad button that emits watchedIncentivized after a rewarded ad. The protected init
 * sets up the click. The public init supplies the ads and ties the button's visibility to ad
 * availability. With testing shortcuts on, the button always shows and a click emits even without
 * an ad.
 */
using Assets.Code.Utils;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Unlock {
  public class ItemUnlockScreenWithAds : ItemUnlockScreen {
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name.
    /// </summary>
    [SerializeField, FormerlySerializedAs("watchAds")]
    UIClickForwarder _watchAd;
    readonly Subject<Unit> _watchedIncentivized = new Subject<Unit>();
    Option<LORVARELAds> adsOpt;
    public UIClickForwarder watchAd {get { return _watchAd; }}
    public IObservable<Unit> watchedIncentivized => _watchedIncentivized;
    
    protected override void init() {
      base.init();
      _watchAd.gameObject.SetActive(allowFakeWatchingAds);
      
      _watchAd.onClick.subscribe(_ => {
        // The fold gives true only when ads exist and showIncentivized returns a future. In that
        // case the emission waits for the ad to finish and happens only if it was watched;
        // otherwise the fake path may emit at once.
        if (!adsOpt.fold(
          false, ads => ads.showIncentivized().fold(false, f => {
            f.onComplete(watched => { if (watched) _watchedIncentivized.push(F.unit); });
            return true;
          })) && allowFakeWatchingAds
        ) {
          _watchedIncentivized.push(F.unit);
        }
      });
    }

    public void init(LORVARELAds ads) {
      adsOpt = ads.some();
      ads.incentivizedAdAvailable.subscribe(hasInc => {
        // Ad availability or testing shortcuts keep the button visible.
        _watchAd.gameObject.SetActive(hasInc || allowFakeWatchingAds);
      });
    }

    static bool allowFakeWatchingAds => TestingShortcuts.enabled;

    public override bool hasActiveButtons => 
      base.hasActiveButtons || _watchAd.gameObject.activeSelf;
  }
}
