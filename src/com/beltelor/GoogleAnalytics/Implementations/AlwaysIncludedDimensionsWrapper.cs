/*
 * Decorates an IGAClient by merging a fixed dimension dictionary into the dimensions of every
 * event, app view, item and timing before forwarding it. Each call is rebuilt from the incoming
 * data with the merged dimensions, and its referrer is set to None rather than copied from the
 * data.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.GoogleAnalytics.Implementations {
  /** Includes previously defined dimensions into all tracked calls. **/
  class AlwaysIncludedDimensionsWrapper : IGAClient {
    public readonly IGAClient underlying;
    public readonly IDictionary<IDimension, string> dimensions;

    public AlwaysIncludedDimensionsWrapper(IGAClient underlying, IDictionary<IDimension, string> dimensions) {
      this.underlying = underlying;
      this.dimensions = dimensions;
    }

    public void Event(GAEvent data) {
      // The rebuilt event gets Option None as its referrer, whatever data.referrer held; the other
      // three methods do the same.
      underlying.Event(new GAEvent(
        data.category, data.action, data.label, data.value, data.metricValues, add(data.dimensionValues),
        Option<GAReferrer>.None
      ));
    }

    public void AppView(GAAppView data) {
      underlying.AppView(new GAAppView(
        data.screenName, data.metricValues, add(data.dimensionValues), Option<GAReferrer>.None
      ));
    }

    public void Item(GAItem data) {
      underlying.Item(new GAItem(
        data.name, data.code, data.category, data.currencyCode, data.price, data.quantity, data.metricValues,
        add(data.dimensionValues), Option<GAReferrer>.None
      ));
    }

    public void Timing(GATiming data) {
      underlying.Timing(new GATiming(
        data.category, data.name, data.timeMs, data.label, data.metricValues, add(data.dimensionValues),
        Option<GAReferrer>.None
      ));
    }

    /// <summary>
    /// Starts from a copy of the fixed dimensions and lets the call's own values win on the same
    /// key, so fixed {A:1,B:2} merged with {B:9} gives {A:1,B:9}. A null input returns the shared
    /// fixed dictionary itself rather than a copy.
    /// </summary>
    IDictionary<IDimension, string> add(IDictionary<IDimension, string> dims) {
      if (dims == null) return dimensions;
      var ret = new Dictionary<IDimension, string>(dimensions);
      foreach (var kvp in dims) ret[kvp.Key] = kvp.Value; 
      return ret;
    }
  }
}
