// Replacement of the maker's utility library (com.beltelor.TLPLib): extensions of strings.
using System;
using System.Text;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class StringExts {
    public static bool isEmpty(this string s) => s.Length == 0;

    /// <summary>string.Format with the string as the format.</summary>
    public static string f(this string format, params object[] args) => string.Format(format, args);

    /// <summary>None for an empty string (after trimming, if asked).</summary>
    public static Option<string> nonEmptyOpt(this string s, bool trim = false) {
      if (s == null) return F.none<string>();
      if (trim) s = s.Trim();
      return s.Length == 0 ? F.none<string>() : F.some(s);
    }

    /// <summary>Cuts the string to at most maxLength characters.</summary>
    public static string trimTo(this string s, int maxLength) =>
      s.Length > maxLength ? s.Substring(0, maxLength) : s;

    public static Either<string, int> parseInt(this string s) =>
      int.TryParse(s, out var i) ? Either<string, int>.Right(i) : Either<string, int>.Left($"'{s}' is not an int");

    public static string toBase64(this string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
    public static string fromBase64(this string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));
  }
}
