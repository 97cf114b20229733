// Stand-in for the UTNotifications plug-in: nothing is shown. Posted and scheduled local notifications
// are kept in memory, in the order given (Manager.notifications, stand-in only, for tests to read);
// CancelAllNotifications and the engine's Frames.reset empty the list.
using System.Collections.Generic;

namespace UTNotifications {
  public class Manager {
    // Stand-in only: a notification as given to the manager. A posted one has a delay of 0; a
    // repeating one has an interval above 0.
    public sealed class Notification {
      internal Notification(int id, string title, string text, int triggerInSeconds, int intervalSeconds,
                            IDictionary<string, string> userData, string notificationProfile, int badgeNumber) {
        this.id = id;
        this.title = title;
        this.text = text;
        this.triggerInSeconds = triggerInSeconds;
        this.intervalSeconds = intervalSeconds;
        this.userData = userData;
        this.notificationProfile = notificationProfile;
        this.badgeNumber = badgeNumber;
      }

      public readonly int id, triggerInSeconds, intervalSeconds, badgeNumber;
      public readonly string title, text, notificationProfile;
      public readonly IDictionary<string, string> userData;
    }

    readonly List<Notification> kept = new List<Notification>();

    Manager() { UnityEngine.Frames.resetting += kept.Clear; }

    public static Manager Instance { get; } = new Manager();

    // Stand-in only.
    public IReadOnlyList<Notification> notifications => kept;

    public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) => true;

    public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null,
                                      string notificationProfile = null, int badgeNumber = -1) =>
      kept.Add(new Notification(id, title, text, 0, 0, userData, notificationProfile, badgeNumber));

    public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
                                     IDictionary<string, string> userData = null, string notificationProfile = null,
                                     int badgeNumber = -1) =>
      kept.Add(new Notification(id, title, text, triggerInSeconds, 0, userData, notificationProfile, badgeNumber));

    public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text,
                                              int id, IDictionary<string, string> userData = null,
                                              string notificationProfile = null, int badgeNumber = -1) =>
      kept.Add(new Notification(
        id, title, text, firstTriggerInSeconds, intervalSeconds, userData, notificationProfile, badgeNumber));

    public void CancelAllNotifications() => kept.Clear();
  }
}
