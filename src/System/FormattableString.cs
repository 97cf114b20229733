/*
 * Abstract FormattableString in the System namespace. Subclasses supply the format and arguments,
 * and every ToString overload routes to ToString(IFormatProvider).
 */
using System.Globalization;

namespace System {
  public abstract class FormattableString : IFormattable {
    public abstract string Format { get; }
    public abstract object[] GetArguments();
    public abstract int ArgumentCount { get; }
    public abstract object GetArgument(int index);
    public abstract string ToString(IFormatProvider formatProvider);

    /// <summary>
    /// The format string passed through IFormattable is ignored; only the provider is used.
    /// </summary>
    string IFormattable.ToString(string ignored, IFormatProvider formatProvider) =>
      ToString(formatProvider);

    /// <summary>
    /// Rejects null, then formats with the invariant culture.
    /// </summary>
    public static string Invariant(FormattableString formattable) {
      if (formattable == null) throw new ArgumentNullException(nameof(formattable));
      return formattable.ToString(CultureInfo.InvariantCulture);
    }

    public override string ToString() => ToString(CultureInfo.CurrentCulture);
  }
}
