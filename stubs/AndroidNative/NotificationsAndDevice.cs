// Stand-in for the Android native plugin's notifications and device parts, which can't be had
// here: notifications are only kept and printed, dialogs and intents printed, packages looked up
// in a fixed list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
#pragma warning disable 67 // never raised: the app is never launched from a notification here
    public event Action<int> OnNotificationIdLoaded;
#pragma warning restore 67

    private int lastId = 0;
    private readonly List<int> scheduledIds = new List<int>();

    /// <summary>
    /// The plugin posts an Android notification after the given seconds; this only logs it and
    /// keeps the id, counting up from 1.
    /// </summary>
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        lastId++;
        scheduledIds.Add(lastId);
        Debug.Log("Notification " + lastId + " scheduled in " + seconds + " s: " + title + ": " + message);
        return lastId;
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log(scheduledIds.Count + " notification(s) cancelled");
        scheduledIds.Clear();
    }

    public void LocadAppLaunchNotificationId()
    {
        Debug.Log("The app was not launched from a notification");
    }
}

public class AN_PackageCheckResult
{
    public string packageName;
    public bool IsSucceeded;

    public AN_PackageCheckResult(string packageName, bool isSucceeded)
    {
        this.packageName = packageName;
        IsSucceeded = isSucceeded;
    }
}

public class AndroidNativeUtility : SA.Common.Pattern.Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult = delegate { };
    // The packages installed on this device.
    public static List<string> InstalledPackages = new List<string> { "com.android.vending", "com.google.android.gms" };

    /// <summary>
    /// Answers from InstalledPackages and raises the event before returning; the plugin asks the
    /// device and answers later.
    /// </summary>
    public void CheckIsPackageInstalled(string packageName)
    {
        OnPackageCheckResult(new AN_PackageCheckResult(packageName, InstalledPackages.Contains(packageName)));
    }
}

public static class AndroidMessage
{
    public static void Create(string title, string message)
    {
        Debug.Log("Dialog: " + title + ": " + message);
    }
}

public static class AndroidSocialGate
{
    public static void SendMail(string caption, string message, string subject, string recipients, string attachment)
    {
        Debug.Log("Mail to " + recipients + ": " + subject + ": " + message);
    }

    public static void StartShareIntent(string caption, string message, string subject)
    {
        Debug.Log("Share: " + caption + ": " + message);
    }
}

public class ImmersiveMode : SA.Common.Pattern.Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode()
    {
        Debug.Log("Immersive mode enabled");
    }
}
