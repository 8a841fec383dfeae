// Stand-in for the GameAnalytics SDK: events are logged with Debug.Log, nothing is sent.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[GameAnalytics] design event " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}
