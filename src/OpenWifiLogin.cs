/*
 * A button handler that builds an Intent with the WIFI_SETTINGS action and the default category,
 * then starts it from Unity's current activity. Any exception from the Java bridge is logged with
 * its stack trace and not rethrown, so the button does nothing visible when it fails.
 */
using System;
using UnityEngine;

/// <summary>
/// Abre a tela de configuracao de Wi-Fi do Android (Settings.ACTION_WIFI_SETTINGS).
/// </summary>
public class OpenWifiLogin : MonoBehaviour
{
    void Start()
    {

    }

    public void openWifi()
    {
        try
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
            using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.settings.WIFI_SETTINGS"))
            {
                intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                // setFlags replaces any flags the intent already has with NEW_TASK alone. Without
                // that flag, starting from a non-activity context would fail.
                intent.Call<AndroidJavaObject>("setFlags", 0x10000000); // FLAG_ACTIVITY_NEW_TASK

                currentActivity.Call("startActivity", intent);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }



}
