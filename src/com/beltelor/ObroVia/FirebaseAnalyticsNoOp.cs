using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// Sends nothing: for builds without Firebase, and when Firebase can't be set up.
  /// </summary>
  public class FirebaseAnalyticsNoOp : IFirebaseAnalytics {
    public void logEvent(FirebaseEvent evt) {}
    public void setUserId(FirebaseUserId id) {}
    public void setSessionTimeoutDuration(Duration duration) {}
  }
}
