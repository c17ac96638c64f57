/*
 * Calls Android Java APIs through Unity's JNI bridge to start another app or one of its
 * activities, move this app's task to the background, and show a toast or an alert dialog. Each
 * method gets the current activity from the UnityPlayer class, makes its calls on it, and releases
 * the Java proxies it creates with using blocks. The two launch methods catch any exception, log
 * it and return false. The other three have no catch, so bridge errors reach the caller.
 */
using UnityEngine;

public static class AndroidAppLauncher
{
    public static bool LaunchApp(string packageName)
    {
        try
        {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager"))
            {
                // When the package manager finds no launch intent for the package, this gives null
                // and the method returns false without starting anything.
                AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
                if (launchIntent == null) return false;
                ca.Call("startActivity", launchIntent);
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Erro ao abrir app: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Starts one named activity by giving an empty Intent an explicit ComponentName built from the
    /// package and class names. If Android cannot find that activity, startActivity throws and the
    /// catch turns it into false.
    /// </summary>
    public static bool LaunchAppActivity(string packageName, string activityName)
    {
        try
        {
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
            using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
            {
                AndroidJavaObject componentName = new AndroidJavaObject("android.content.ComponentName", packageName, activityName);
                intent.Call<AndroidJavaObject>("setComponent", componentName);
                // FLAG_ACTIVITY_NEW_TASK is read from the Intent class at run time, so the target
                // opens in its own task.
                intent.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));
                ca.Call("startActivity", intent);
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Erro ao abrir app: " + e.Message);
            return false;
        }
    }

    public static void SendAppToBackground()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Passing true moves the whole task back even when this activity is not the task's
            // root. The returned bool is ignored.
            ca.Call<bool>("moveTaskToBack", true);
        }
    }

    public static void ShowToast(string message)
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast"))
        {
            // makeText needs a Context, and the current activity serves as one. LENGTH_SHORT is
            // read from the Toast class.
            AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", ca, message, toastClass.GetStatic<int>("LENGTH_SHORT"));
            toast.Call("show");
        }
    }

    public static void ShowNativeDialog(string title, string message)
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject builder = new AndroidJavaObject("android.app.AlertDialog$Builder", ca))
        {
            builder.Call<AndroidJavaObject>("setTitle", title);
            builder.Call<AndroidJavaObject>("setMessage", message);
            // A null listener gives an OK button that only dismisses the dialog.
            builder.Call<AndroidJavaObject>("setPositiveButton", "OK", null);
            builder.Call<AndroidJavaObject>("create").Call("show");
        }
    }
}
