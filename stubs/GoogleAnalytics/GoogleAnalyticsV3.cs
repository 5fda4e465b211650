// Stand-in for the Google Analytics plugin, which can't be had here: the service can't be
// reached, so each logged hit is printed and kept in Hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public string IOSTrackingCode;
    public string androidTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;

    public readonly List<object> Hits = new List<object>();

    public void StartSession()
    {
        Debug.Log("Google Analytics: session started for " + productName + " " + bundleVersion + " (hits are only printed)");
    }

    public void StopSession()
    {
        Debug.Log("Google Analytics: session stopped");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Log(builder);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Log(builder);
    }

    public void LogTransaction(TransactionHitBuilder builder)
    {
        Log(builder);
    }

    public void LogItem(ItemHitBuilder builder)
    {
        Log(builder);
    }

    private void Log(object hit)
    {
        Debug.Log("Google Analytics hit: " + hit);
        Hits.Add(hit);
    }
}
