// Stand-in for the Unity engine: UnityEngine.Analytics, which records each event in a list the host can read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public class HostEvent
        {
            public string name;
            public IDictionary<string, object> data;

            public override string ToString()
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, object> pair in data) parts.Add(pair.Key + "=" + pair.Value);
                return name + " {" + string.Join(", ", parts) + "}";
            }
        }

        // Host side: every event sent, oldest first.
        public static readonly List<HostEvent> HostEvents = new List<HostEvent>();

        /// <summary>
        /// Returns nothing here, while Unity's CustomEvent returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            HostEvents.Add(new HostEvent { name = customEventName, data = new Dictionary<string, object>(eventData) });
        }

        /// <summary>
        /// Unity sends a transaction event of its own; this stub files a custom event named
        /// Transaction and returns nothing.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            CustomEvent("Transaction", new Dictionary<string, object> {
                { "productId", productId }, { "amount", amount }, { "currency", currency },
                { "receipt", receiptPurchaseData }, { "signature", signature } });
        }
    }
}
