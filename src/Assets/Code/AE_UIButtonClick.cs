/*
 * Turns one button press into the analytics event ui_button_click for Google Analytics, Firebase
 * and Flurry, all built from the same button name and optional screen. The screen is held as an
 * Option, and each output method reads it through that Option.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code {
  /// <summary>
  /// A button was pressed, on the named screen when one is given.
  /// </summary>
  public class AE_UIButtonClick : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string button;
    public readonly Option<string> screen;
    public string eventName => "ui_button_click";

    public AE_UIButtonClick(string button, string screen = null) {
      this.button = button;
      this.screen = F.opt(screen);
    }

    /// <summary>
    /// When no screen is set, Google Analytics gets null in the screen's place.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, button, screen.getOrElse((string) null));
    /// <summary>
    /// Only the Firebase values are cut down to 100 characters; flurryParams below passes the same
    /// values whole.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("button", button.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars))
        .addOptAnd("screen", screen.map(s => s.firebaseParamTrim(FirebaseEvent.Trim.UpTo100Chars)));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("button", button).addOptAnd("screen", screen);
  }
}
