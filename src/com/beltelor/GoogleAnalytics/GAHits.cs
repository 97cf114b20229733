/*
 * Immutable records, one for each hit type GAClientImpl sends. Each one only stores its
 * constructor's arguments, and its ToString lists them in brackets after the type name.
 */
namespace com.beltelor.GoogleAnalytics {
  /// <summary>
  /// The hits of the Measurement Protocol. Optional text is null when absent.
  /// </summary>
  public class GAEvent {
    public readonly string category, action, label;

    public GAEvent(string category, string action = null, string label = null) {
      this.category = category;
      this.action = action;
      this.label = label;
    }

    public override string ToString() => $"{nameof(GAEvent)}[{category}, {action}, {label}]";
  }

  public class GATiming {
    public readonly string category, name, label;
    /// <summary>
    /// timeMs is sent as the utt field, in milliseconds.
    /// </summary>
    public readonly int timeMs;

    public GATiming(string category, string name, int timeMs, string label = null) {
      this.category = category;
      this.name = name;
      this.timeMs = timeMs;
      this.label = label;
    }

    public override string ToString() => $"{nameof(GATiming)}[{category}, {name}, {timeMs}ms, {label}]";
  }

  public class GAAppView {
    public readonly string screenName;

    public GAAppView(string screenName) { this.screenName = screenName; }

    public override string ToString() => $"{nameof(GAAppView)}[{screenName}]";
  }

  public class GAItem {
    public readonly string name, code, category, currencyCode;
    public readonly double price;
    public readonly int quantity;

    public GAItem(string name, string code, string category, string currencyCode, double price, int quantity) {
      this.name = name;
      this.code = code;
      this.category = category;
      this.currencyCode = currencyCode;
      this.price = price;
      this.quantity = quantity;
    }

    /// <summary>
    /// The category field is not included in this text.
    /// </summary>
    public override string ToString() => $"{nameof(GAItem)}[{name}, {code}, {price} {currencyCode} x{quantity}]";
  }
}
