/*
 * Fans each tracked call out to an array of clients, passing the same data object to each.
 */
namespace com.beltelor.GoogleAnalytics.Implementations {
  public class MultiGAClient : IGAClient {
    readonly IGAClient[] clients;

    public MultiGAClient(IGAClient[] clients) {
      this.clients = clients;
    }

    public void Event(GAEvent data) {
      // Clients are called in array order; if one throws, the ones after it are not called.
      foreach (var c in clients)
        c.Event(data);
    }

    public void AppView(GAAppView data) {
      foreach (var c in clients)
        c.AppView(data);
    }

    public void Item(GAItem data) {
      foreach (var c in clients)
        c.Item(data);
    }

    public void Timing(GATiming data) {
      foreach (var c in clients)
        c.Timing(data);
    }
  }
}
