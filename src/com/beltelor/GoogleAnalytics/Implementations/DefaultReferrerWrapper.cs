/*
 * Decorates an IGAClient so that every tracked call carries a referrer. Each method keeps the
 * data's own referrer when set, otherwise substitutes the default given at construction, then
 * forwards to the underlying client.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.GoogleAnalytics.Implementations {
  /** Passes all calls to underlying API while adding default referrer argument when
      referrer is not defined. **/
  class DefaultReferrerWrapper : IGAClient {
    readonly IGAClient underlying;
    readonly Option<GAReferrer> defaultReferrer;

    public DefaultReferrerWrapper(IGAClient underlying, GAReferrer defaultReferrer) {
      this.underlying = underlying;
      // Wrapped as Some once here so each call can fall back with a plain Option "or".
      this.defaultReferrer = defaultReferrer.some();
    }

    public void Event(GAEvent data) {
      // The Option "||" keeps data.referrer when it is Some and only uses the default when it is
      // None.
      underlying.Event(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void AppView(GAAppView data) {
      underlying.AppView(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void Item(GAItem data) {
      underlying.Item(data.withReferrer(data.referrer || defaultReferrer));
    }

    public void Timing(GATiming data) {
      underlying.Timing(data.withReferrer(data.referrer || defaultReferrer));
    }
  }
}
