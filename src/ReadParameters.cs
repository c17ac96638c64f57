/*
 * A startup router that persists across scenes. It stores an optional screen name under the Cena
 * preference, then loads Login or SampleScene depending on the Logado preference. When Logado is
 * 1, it first starts LoginAPI's HttpLogin coroutine instead of loading directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReadParameters : MonoBehaviour
{
    /// <summary>
    /// Static so that the static LoadScene can read it.
    /// </summary>
    static string screen="";
    LoginAPI loginApi;

    void Start()
    {
        loginApi = GetComponent<LoginAPI>();
        DontDestroyOnLoad(gameObject);
        screen = GetScreenFromAndroidIntent();
        if(PlayerPrefs.GetInt("Logado") == 1)
        StartCoroutine(loginApi.HttpLogin());
        else
        LoadScene();
    }

    public static void LoadScene()
    {
        if(!string.IsNullOrEmpty(screen))
        {
            PlayerPrefs.SetString("Cena", screen);
        }
        // An unset Logado reads as 0, so a first launch goes to Login.
        if(PlayerPrefs.GetInt("Logado") == 0)
        SceneManager.LoadScene("Login");
        else
        SceneManager.LoadScene("SampleScene");
    }
 
    string GetScreenFromAndroidIntent()
    {
        // The launch URL's screen parameter; without one, screen stays empty and LoadScene leaves
        // Cena unchanged.
        if (Application.platform != RuntimePlatform.Android) return null;
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject intent = ca.Call<AndroidJavaObject>("getIntent"))
        {
            string url = intent.Call<string>("getDataString");
            return string.IsNullOrEmpty(url) ? null : AndroidUriParseQuery(url, "screen");
        }
    }
 
    /// <summary>
    /// Returns the URL-decoded value of the first pair after '?' whose key matches, or null if none
    /// does; pairs without exactly one '=' are skipped. For example, a query of
    /// a=1&amp;screen=x%20y with key screen gives "x y".
    /// </summary>
    string AndroidUriParseQuery(string url, string key)
    {
        var questionMarkIndex = url.IndexOf('?');
        if (questionMarkIndex < 0) return null;
        var queryStr = url.Substring(questionMarkIndex + 1);
        var queryParams = queryStr.Split(new[] {'&'});
        foreach (var queryParam in queryParams)
        {
            var kv = queryParam.Split(new[] {'='});
            if (kv.Length == 2 && kv[0] == key) return System.Uri.UnescapeDataString(kv[1]);
        }
        return null;
    }
}
