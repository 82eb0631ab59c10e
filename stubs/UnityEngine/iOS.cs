// Stand-in for the device's notification service (UnityEngine.iOS): it keeps and prints what is
// scheduled.
using System;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    /// <summary>0 (no value) means the notification fires once.</summary>
    public enum CalendarUnit { Day = 16 }

    public class LocalNotification
    {
        public string alertBody;
        public DateTime fireDate;
        public CalendarUnit repeatInterval;
    }

    public static class NotificationServices
    {
        static readonly List<LocalNotification> s_Scheduled = new List<LocalNotification>();

        public static LocalNotification[] scheduledLocalNotifications { get { return s_Scheduled.ToArray(); } }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            s_Scheduled.Add(notification);
            Console.WriteLine("notification scheduled: \"" + notification.alertBody + "\" at " + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss")
                + (notification.repeatInterval != 0 ? ", every " + notification.repeatInterval : ""));
        }

        public static void CancelAllLocalNotifications()
        {
            s_Scheduled.Clear();
            Console.WriteLine("notifications cancelled");
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it discards the local notifications
        /// already received.
        /// </summary>
        public static void ClearLocalNotifications() { }
    }
}
