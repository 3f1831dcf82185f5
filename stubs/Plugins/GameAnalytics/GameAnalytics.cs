// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): records each event as a line of text that the
// host can read and print; nothing is sent.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public static class GameAnalytics
    {
        public static readonly List<string> HostEvents = new List<string>();

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            HostEvents.Add("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            // Only the receipt's length is recorded and the signature is ignored, whereas the real
            // SDK sends both with the event for receipt validation.
            HostEvents.Add("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + " (Google Play receipt " + (receipt ?? string.Empty).Length + " chars)");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            HostEvents.Add("resource " + flowType + " " + currency + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + itemType + " " + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            HostEvents.Add("progression " + progressionStatus + " " + progression01 + " " + score);
        }

        public static void NewDesignEvent(string eventName)
        {
            HostEvents.Add("design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            HostEvents.Add("design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}
