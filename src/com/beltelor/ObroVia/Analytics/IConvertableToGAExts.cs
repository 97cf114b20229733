/*
 * Sends a GA-convertible object to an IGAClient, choosing the client call from the specific
 * interfaces the object implements.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToGAExts {
    public static void submit(
      this IConvertableToGA convertable, IGAClient client
    ) {
      // The checks don't exclude each other. An object that implements several of these interfaces
      // submits each kind in turn, and one that implements none of them sends nothing.
      foreach (var evt in F.opt(convertable as IConvertableToGAEvent)) 
        client.Event(evt.toGA());
      foreach (var evts in F.opt(convertable as IConvertableToGAEvents)) 
      foreach (var evt in evts.toGA()) client.Event(evt);
      foreach (var appView in F.opt(convertable as IConvertableToGAAppView)) 
        client.AppView(appView.toGA());
      foreach (var timing in F.opt(convertable as IConvertableToGATiming)) 
        client.Timing(timing.toGA());
      foreach (var timings in F.opt(convertable as IConvertableToGATimings)) 
      foreach (var timing in timings.toGA()) client.Timing(timing);
    }
  }
}
