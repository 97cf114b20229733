/*
 * Wraps a local-notification manager singleton, initialising it once in the constructor. It
 * registers debug console commands that post, schedule, repeat and cancel sample notifications.
 * Durations are rounded to whole seconds before reaching the manager, and an optional grouping id
 * is passed as a plain int.
 */
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  public class LocalNotifications {
    readonly UTNotifications.Manager manager;

    // pass in true to this function when you plan to handle received notification manually 
    // using OnNotificationReceived event
    // pass in false to allow UT Notifications library to handle all the notifications
    public LocalNotifications(bool willHandleReceivedNotifications) {
      manager = UTNotifications.Manager.Instance;
      manager.Initialize(willHandleReceivedNotifications, 0, false);

      // Runs on every console show, and each constructed instance adds another handler, so
      // registrations repeat.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor(nameof(LocalNotifications));
        r.register(
          "postLocalNotification",
          () => postLocalNotification(
            title: "Simple Local",
            text: "This is simple local notification."
          )
        );
        r.register(
          "scheduleNotification",
          () => scheduleNotification(
            notifyAfter: 15.seconds(),
            title: "Delayed local",
            text: "This is delayed local notification."
          )
        );
        // Uses the fuel notification profile so the sample exercises profile-specific delivery.
        r.register(
          "scheduleNotification with profile",
          () => scheduleNotification(
            notifyAfter: 15.seconds(),
            title: "Delayed local",
            text: "This is delayed local notification with profile.",
            notificationProfile: ScreensInitPartDrasator.fuelNotificationProfile
          )
        );
        r.register(
          "scheduleNotificationRepeating",
          () => scheduleNotificationRepeating(
            notifyAfter: 15.seconds(), interval: 60.seconds(),
            title: "Delayed Repeating",
            text: "This is delayed repeating notification."
          )
        );
        r.register(
          "cancelAllNotifications", cancelAllNotifications
        );
      };
    }

    #region Notification sending functions

    // Send local notifications
    public void postLocalNotification(string title, string text, GroupingId id = default) {
      // A default GroupingId passes id 0.
      manager.PostLocalNotification(title, text, id.value);
    }

    public void scheduleNotification(
      Duration notifyAfter, string title, string text, GroupingId id = default,
      string notificationProfile = null
    ) {
      // Seconds are rounded, so a 1.6 s delay becomes 2 s.
      manager.ScheduleNotification(
        notifyAfter.seconds.roundToInt(), title, text, id.value,
        notificationProfile: notificationProfile
      );
    }

    public void scheduleNotificationRepeating(
      Duration notifyAfter, Duration interval, string title, string text, GroupingId id = default
    ) {
      // The first delay and the repeat interval are each rounded to whole seconds, e.g. 15 s then
      // every 60 s.
      manager.ScheduleNotificationRepeating(
        notifyAfter.seconds.roundToInt(), interval.seconds.roundToInt(), title, text, 
        id.value
      );
    }

    public void cancelAllNotifications() {
      manager.CancelAllNotifications();
    }

    #endregion

    /// <summary>
    /// Typed wrapper over a notification id; its default value is 0.
    /// </summary>
    public struct GroupingId {
      public readonly int value;
      public GroupingId(int value) {
        this.value = value;
      }

      public override string ToString() => $"{nameof(GroupingId)}({value})";
    }
  }
}
