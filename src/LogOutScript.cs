/*
 * Logs out behind an animated loading label. WriteFile.DeleteFile runs, and the Login scene loads
 * in the background with activation held back. After at least 2.5 seconds, Login is activated and
 * the LogOut scene is unloaded. Both coroutines run side by side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LogOutScript : MonoBehaviour
{
  // Start is called before the first frame update
  void Start()
  {
    StartCoroutine(changeText());
    StartCoroutine(deleteFile());
  }

  IEnumerator deleteFile()
  {
    AsyncOperation loadScene = SceneManager.LoadSceneAsync("Login");
    loadScene.allowSceneActivation = false;


    WriteFile writeFile = GetComponent<WriteFile>();
    writeFile.DeleteFile();

    yield return new WaitForSecondsRealtime(2.5f);

    // With activation held back, progress stalls at 0.9, so this waits until only activation is
    // left.
    while (loadScene.progress != 0.9f)
    {
      yield return new WaitForEndOfFrame();
    }
    loadScene.allowSceneActivation = true;
    SceneManager.UnloadSceneAsync("LogOut");
  }

  IEnumerator changeText()
  {
    Text txt = GameObject.Find("Loading").GetComponent<Text>();

    while (true)
    {
      txt.text = "Loading.";
      yield return new WaitForSecondsRealtime(0.75f);
      txt.text = "Loading..";
      yield return new WaitForSecondsRealtime(0.75f);
      txt.text = "Loading...";
      yield return new WaitForSecondsRealtime(0.75f);
      txt.text = "Loading";
      yield return new WaitForSecondsRealtime(0.75f);
    }
  }
}
