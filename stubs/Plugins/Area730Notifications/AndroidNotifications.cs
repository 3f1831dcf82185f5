// Stand-in for the Area730 Android local notifications plugin (Area730.Notifications): scheduled
// notifications are kept in a list with their due times; cancelling removes them, and clearAll removes
// those already delivered (due). The host can read the list.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
    public class Notification
    {
        public int ID { get; private set; }
        public string Title { get; private set; }
        public string Body { get; private set; }
        public DateTime DueTime { get; private set; }
        public bool AutoCancel { get; private set; }
        public string SmallIcon { get; private set; }
        public string Ticker { get; private set; }
        public string Color { get; private set; }

        internal Notification(int id, string title, string body, DateTime dueTime, bool autoCancel, string smallIcon, string ticker, string color)
        {
            ID = id;
            Title = title;
            Body = body;
            DueTime = dueTime;
            AutoCancel = autoCancel;
            SmallIcon = smallIcon;
            Ticker = ticker;
            Color = color;
        }

        public override string ToString()
        {
            return ID + " \"" + Title + "\": \"" + Body + "\" at " + DueTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    public class NotificationBuilder
    {
        private readonly int id;
        private readonly string title;
        private readonly string body;
        private TimeSpan delay;
        private bool auto_cancel;
        private string small_icon;
        private string ticker;
        private string color;

        public NotificationBuilder(int id, string title, string body)
        {
            this.id = id;
            this.title = title;
            this.body = body;
        }

        public NotificationBuilder setDelay(TimeSpan delay)
        {
            this.delay = delay;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            auto_cancel = autoCancel;
            return this;
        }

        public NotificationBuilder setSmallIcon(string smallIcon)
        {
            small_icon = smallIcon;
            return this;
        }

        public NotificationBuilder setTicker(string ticker)
        {
            this.ticker = ticker;
            return this;
        }

        public NotificationBuilder setColor(string color)
        {
            this.color = color;
            return this;
        }

        // The due time is counted from when the notification is built.
        public Notification build()
        {
            return new Notification(id, title, body, DateTime.Now + delay, auto_cancel, small_icon, ticker, color);
        }
    }

    public static class AndroidNotifications
    {
        // The scheduled notifications, in the order they were scheduled.
        public static readonly List<Notification> HostScheduled = new List<Notification>();

        // A notification with the id of one already scheduled replaces it.
        public static void scheduleNotification(Notification notification)
        {
            cancelNotification(notification.ID);
            HostScheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            HostScheduled.RemoveAll(n => n.ID == id);
        }

        public static void cancelAll()
        {
            HostScheduled.Clear();
        }

        public static void clearAll()
        {
            DateTime now = DateTime.Now;
            HostScheduled.RemoveAll(n => n.DueTime <= now);
        }
    }
}
