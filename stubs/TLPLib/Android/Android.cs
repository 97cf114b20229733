// Replacement of the maker's utility library (com.beltelor.TLPLib): the bindings to the Android
// activity, to Java threads and to the library's own Java bridge. Like the engine's Android
// stand-in they stand for a phone that is not there: no SIM, no location, no Java thread or UI
// thread to run what is handed to it.
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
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

  /// <summary>The app's Android activity.</summary>
  public class Activity {
    public readonly AndroidJavaObject java = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
  }

  public class AndroidActivity {
    public static readonly AndroidActivity current = new AndroidActivity();
    public static readonly Activity activity = new Activity();

    public readonly TelephonyManager telephonyManager = new TelephonyManager();
    public static readonly Bindings.android.content.pm.PackageManager packageManager =
      new Bindings.android.content.pm.PackageManager();

    /// <summary>Where the install came from; unknown without the store.</summary>
    public static Option<string> installReferrer => F.none<string>();

    /// <summary>Hands the action to Android's UI thread.</summary>
    public static void runOnUI(Action action) {}
  }

  /// <summary>Shorthands for Java calls.</summary>
  public static class Droid {
    public static AndroidJavaObject jo(string className, params object[] args) => new AndroidJavaObject(className, args);
    public static AndroidJavaObject cjo(AndroidJavaObject obj, string method, params object[] args) =>
      obj.Call<AndroidJavaObject>(method, args);
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.java.lang {
  /// <summary>A java.lang.Thread running the action.</summary>
  public class JThread {
    readonly Action run;
    public JThread(Action run) { this.run = run; }

    public void start() {}
    public static void sleep(Duration duration) {}
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib {
  public static class LORVARELBridge {
    /// <summary>The country of the last known location: an error without location services.</summary>
    public static Future<Either<string, Option<string>>> countryCodeFromLastKnownLocation =>
      Future.successful(Either<string, Option<string>>.Left("no location services"));
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.android.content.pm {
  /// <summary>The apps installed on the phone: none that the game asks about.</summary>
  public class PackageManager {
    public enum GetPackageInfoFlags { GET_ACTIVITIES = 1 }

    public class PackageInfo { }

    public Option<PackageInfo> getPackageInfo(string packageName, GetPackageInfoFlags flags) => F.none<PackageInfo>();
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.android.provider {
  public static class Settings {
    public static class Secure {
      /// <summary>The device's ANDROID_ID; none without a device.</summary>
      public static string getAndroidId(object contentResolver) => null;
    }
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.android.util {
  /// <summary>Android's log; here the engine's.</summary>
  public static class Log {
    public static void i(string tag, string message) => UnityEngine.Debug.Log($"{tag}: {message}");
  }
}

namespace com.beltelor.TLPLib.Android.Bindings.com.google.android.gms.ads.identifier {
  public static class AdvertisingIdClient {
    public struct Info {
      public readonly string id;
      public Info(string id) { this.id = id; }
    }

    /// <summary>The device's advertising id; an error without Google Play services.</summary>
    public static Try<Info> getAdvertisingIdInfo(AndroidActivity activity) =>
      F.err<Info>(new System.InvalidOperationException("no Google Play services"));
  }
}
