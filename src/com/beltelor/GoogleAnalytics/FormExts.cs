/*
 * Helpers that put string values into a form dictionary, cutting them to a maximum length, and
 * that check a string's length by throwing instead of cutting.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.GoogleAnalytics {
  static class FormExts {
    internal static void add(this IDictionary<string, string> form, string key, string value, int maxLength = -1) {
      // A null value adds nothing, so the key stays absent from the form.
      if (value == null) return;
      form.Add(key, fixLength(value, maxLength));
    }

    internal static void add(this IDictionary<string, string> form, string key, Option<string> value, int maxLength = -1) {
      // An empty Option adds nothing; a Some value is cut to maxLength like the plain string
      // overload.
      foreach (var v in value) form.Add(key, fixLength(v, maxLength));
    }

    internal static void checkLength(this string value, string argName, int maxLength) {
      // A maxLength of 0 turns the check off; length is counted in chars.
      if (maxLength != 0 && value.Length > maxLength)
        throw new ArgumentException(
          $"length cannot exceed {maxLength} bytes, but it was {value.Length} bytes: {value}", argName
        );
    }

    private static string fixLength(string value, int maxLength) {
      // Any negative maxLength, such as the default -1, keeps the whole value; "abcdef" with
      // maxLength 4 becomes "abcd".
      return 
        maxLength < 0 ? value
        : value.Length <= maxLength ? value
        : value.Substring(0, maxLength);
    }
  }
}
