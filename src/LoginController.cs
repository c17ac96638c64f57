/*
 * Connects the login UI to LoginAPI. Awake sets texture quality and stores the aluno flag in
 * PlayerPrefs based on robotAluno. MakeLogin starts the login coroutine, which reports back
 * through ShowError, HideError and LoginMade. CheckUpdates passes control to an external updater
 * app.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginController : MonoBehaviour
{
    private LoginAPI loginApi;

    public bool robotAluno;

    private void Awake()
    {
        loginApi = GetComponent<LoginAPI>();
        if (robotAluno)
        {
            // A masterTextureLimit of 1 skips the top mipmap, so textures load at half resolution,
            // while 0 keeps full size.
            QualitySettings.masterTextureLimit = 1;
        }
        else
        {
            QualitySettings.masterTextureLimit = 0;
        }

        int aluno = 0;
        if (robotAluno) aluno = 1;

        PlayerPrefs.SetInt("aluno", aluno);
    }
    public void MakeLogin()
    {
        StartCoroutine(loginApi.LogarAluno());
    }
    public void ShowError(string message)
    {
        Text text = GameObject.Find("ErrorCase").GetComponent<Text>();
        text.text = message;
    }
    public void HideError()
    {
        Text text = GameObject.Find("ErrorCase").GetComponent<Text>();
        text.text = "";
    }
    void StartOpening(AsyncOperation asyncOperation)
    {
        GetComponent<Animator>().SetTrigger("login");
        Destroy(GameObject.Find("Main Camera"));
        Destroy(GameObject.Find("Login"));
    }
    public void LoginMade()
    {
        // With robotAluno set, SampleScene replaces the login scene. Otherwise it is loaded on top
        // of it.
        if (robotAluno)
        {
            SceneManager.LoadSceneAsync("SampleScene", LoadSceneMode.Single);
        }
        else
        {
            // The additive load keeps the login scene alive. When loading completes, StartOpening
            // triggers the login animation and destroys the old camera and the Login object.
            AsyncOperation async = SceneManager.LoadSceneAsync("SampleScene", LoadSceneMode.Additive);
            async.completed += StartOpening;
        }
    }
    public void CloseApp()
    {
        Application.Quit();
    }
    public void CheckUpdates()
    {
        // If the updater activity starts, this app moves to the background. Otherwise a native
        // dialog reports that it is missing.
        bool updaterStarted = AndroidAppLauncher.LaunchAppActivity("com.privalor.privalorupdater", "com.privalor.privalorupdater.FullscreenActivity");

        if (updaterStarted)
        {
            AndroidAppLauncher.SendAppToBackground();
        }
        else
        {
            AndroidAppLauncher.ShowNativeDialog("Erro", "Updater não encontrado. Verifique a instalação.");
        }
    }
}
