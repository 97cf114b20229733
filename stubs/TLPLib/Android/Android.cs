// Replacement of the maker's utility library (com.beltelor.TLPLib): the bindings to the Android
// activity and to the library's own Java bridge. Like the engine's Android stand-in they stand for
// a phone that is not there: no SIM, no location, no Java to call back.
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Android {
  /// <summary>A proxy of a Java interface, implemented in C#.</summary>
  public class JavaProxy : AndroidJavaProxy {
    public JavaProxy(string javaInterface) : base(javaInterface) {}
  }

  public class TelephonyManager {
    /// <summary>The SIM's country code; None without a SIM.</summary>
    public Option<string> phoneCountryIso => F.none<string>();
  }

  public class AndroidActivity {
    public static readonly AndroidActivity current = new AndroidActivity();

    public readonly TelephonyManager telephonyManager = new TelephonyManager();
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib {
  public static class LORVARELBridge {
    /// <summary>The country of the last known location: an error without location services.</summary>
    public static Future<Either<string, Option<string>>> countryCodeFromLastKnownLocation =>
      Future.successful(Either<string, Option<string>>.Left("no location services"));
  }
}
