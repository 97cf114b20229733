/*
 * Null-object IGAClient whose methods ignore their data, shared through the single instance.
 */
namespace com.beltelor.GoogleAnalytics.Implementations {
  public class GAClientNoOpImpl : IGAClient {
    public static readonly GAClientNoOpImpl instance = new GAClientNoOpImpl();
    private GAClientNoOpImpl() {}

    public void Event(GAEvent _) { }

    public void AppView(GAAppView _) { }

    public void Item(GAItem _) { }

    public void Timing(GATiming _) { }
  }
}
