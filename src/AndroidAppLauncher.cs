using UnityEngine;

public static class AndroidAppLauncher
{
    public static bool LaunchApp(string packageName)
    {
        return false;
    }

    public static bool LaunchAppActivity(string packageName, string activityName)
    {
        return false;
    }

    public static void SendAppToBackground()
    {
    }

    public static void ShowToast(string message)
    {
    }

    public static void ShowNativeDialog(string title, string message)
    {
    }
}
