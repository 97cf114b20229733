/*
 * Returns a new LorvarelAdsNoOpImpl whatever arguments it gets, so callers receive an object that
 * shows no ads and reports no network initialized.
 */
using System.Collections.Immutable;
using UnityEngine;
using com.beltelor.TLPLib.Components;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.AdNetworks {
public static class LORVARELAdsInitializer {
  public static LORVARELAds initialize(
    LORVARELConfig configuration, LORVARELAnalytics analytics, ITLPIAB iab, 
    Option<ITiming> timing,
    Option<LORVARELAds> editorLorvarelAds = default(Option<LORVARELAds>)
  ) {
    return new LorvarelAdsNoOpImpl();
  }
}
}
