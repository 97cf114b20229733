// Replacement of the maker's utility library (com.beltelor.TLPLib): what platform this build is
// for (the game is an Android player build), enum and number helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.TLPLib.Utilities {
  public enum AppTargetPlatform : byte { ANDROID, IOS }

  public static class AppUtils {
    public static AppTargetPlatform targetPlatform => AppTargetPlatform.ANDROID;
  }

  public static class Platform {
    /// <summary>The platform's part of file names.</summary>
    public static string subname => "android";
  }

  public static class FloatExts {
    /// <summary>Maps the value from one range onto another, linearly.</summary>
    public static float remap(this float value, float from1, float to1, float from2, float to2) =>
      (value - from1) / (to1 - from1) * (to2 - from2) + from2;
  }

  public static class EnumUtils {
    public static IEnumerable<E> GetValues<E>() where E : struct, Enum => Enum.GetValues(typeof(E)).Cast<E>();
  }
}
