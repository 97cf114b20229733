// Replacement of the maker's utility library (com.beltelor.TLPLib): inspector hints that check a
// field's text.
using AdvancedInspector;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Components.Validation {
  public static class FieldValidations {
    /// <summary>An error when the text is longer than maxLength (or empty, if asked), else none.</summary>
    public static HelpItem strHelp(Fn<string> getText, int maxLength, bool errorIfEmpty = false) {
      var text = getText() ?? "";
      if (text.Length > maxLength)
        return new HelpItem(HelpType.Error, $"At most {maxLength} characters, but there are {text.Length}.");
      if (errorIfEmpty && text.Trim().Length == 0)
        return new HelpItem(HelpType.Error, "Can't be empty.");
      return new HelpItem(HelpType.None, "");
    }
  }
}
