/*
 * Drives the settings screen: it swaps between the button panel and the microphone list, and when
 * backing out of the button panel it loads a transition scene additively. Once that scene has
 * loaded, it hands the transition the main scene to load and unloads this scene after a short
 * delay. It also opens Android settings pages through JNI after a delay, using an Intent action
 * string supplied by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConfigController : MonoBehaviour
{
    /// <summary>
    /// True while the microphone list is shown; GoBack uses it to choose between returning to the
    /// button panel and leaving the scene.
    /// </summary>
    bool showMics = false;
    public GameObject allignBtns;
    public GameObject allignMicros;
    /// <summary>
    /// Non-null from the transition's load completion until the unload coroutine fires; GoBack
    /// starts no new transition while it is set.
    /// </summary>
    Coroutine running = null;
    /// <summary>
    /// True from GoBack until the transition scene has loaded, so a second press loads it only once.
    /// </summary>
    bool loadingTransition = false;
    void Start()
    {
        allignMicros.SetActive(false);
    }
    public void GoToMicros()
    {
        allignBtns.SetActive(false);
        allignMicros.SetActive(true);
        // The list is destroyed and rebuilt on each visit, so it reflects the devices present now.
        MicroPhoneChoose_Contorl.instance.ListMicros();
        showMics = true;
    }
    public void GoBack()
    {
        if (showMics)
        {
            allignBtns.SetActive(true);
            allignMicros.SetActive(false);
            showMics = false;
        }
        else
        {
            if (running == null && !loadingTransition)
            {
                loadingTransition = true;
                var loading = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);
                loading.completed += delegate (AsyncOperation asyncOperation)
                {
                    // Runs only after the transition scene has loaded, so its canvas can be found
                    // by name.
                    GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("SampleScene");
                    loadingTransition = false;
                    running = StartCoroutine(WaitToDeactivateScene());
                };
            }

        }
    }
    IEnumerator WaitToDeactivateScene()
    {
        // Unscaled time, so the 0.6 s wait still elapses if timeScale is zero.
        yield return new WaitForSecondsRealtime(.6f);
        running = null;
        SceneManager.UnloadSceneAsync("Config", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);

    }
    /// <summary>
    /// whichSettings is passed unchanged as the Intent action.
    /// </summary>
    public void OpenAndroidSettings(string whichSettings)
    {
        StartCoroutine(OpenSettingsWait(whichSettings));
    }
    IEnumerator OpenSettingsWait(string activity)
    {
        yield return new WaitForSecondsRealtime(.8f);
        try
        {
            // Each using block disposes its JNI handle, releasing the Java reference.
            using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivityObject = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
            using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", activity))
            {
                intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                currentActivityObject.Call("startActivity", intentObject);
            }
        }
        catch (System.Exception ex)
        {
            // JNI failures are logged, not rethrown, so the coroutine simply ends.
            Debug.LogException(ex);
        }
    }


}
