// Stand-in for the publisher SDK's analytics reporting: logs what it is given.
using UnityEngine;

public class lorvozaGameReporting
{
    public static void logCustomEventSerialized(string name, long value, long level, string details1, string details2, string details3, string additionalDetails)
    {
        Debug.Log(string.Format("[lorvozaGameReporting] event {0} value={1} level={2} {3}|{4}|{5}|{6}", name, value, level, details1, details2, details3, additionalDetails));
    }

    public static void logCustomPlacement(string placement)
    {
        Debug.Log("[lorvozaGameReporting] placement " + placement);
    }

    public static void logKochavaCustomEvent(string name, string value)
    {
        Debug.Log(string.Format("[lorvozaGameReporting] kochava {0}={1}", name, value));
    }
}
