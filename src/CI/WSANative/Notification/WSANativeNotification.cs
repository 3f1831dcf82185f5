/*
 * Groups static calls for showing, scheduling, removing and cancelling toast notifications by tag
 * or id. Every method body here is empty, so calling any of them does nothing.
 */
using System;

namespace CI.WSANative.Notification
{
    public static class WSANativeNotification
    {
        public static void ShowToastNotification(string title, string text, string tag, Uri image = null) { }
        public static void ShowScheduledToastNotification(string title, string text, DateTime deliveryTime, string tag, Uri image = null) { }
        public static void RemoveToastNotification(string tag) { }
        public static void ClearAll() { }

        public static void CancelNotification(string id) { }
        public static void CancelNotificationAll() { }
    }
}
