/*
 * Loads a scene additively after a 0.6 second real-time delay and sets the Animator's loaded flag
 * once loading completes. DeactivateScene then unloads the Transition scene together with its
 * objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition_Controller : MonoBehaviour
{
  public void StartLoadingScene(string scene)
  {
    StartCoroutine(LoadScene(scene));
  }

  IEnumerator LoadScene(string sceneName)
  {
    yield return new WaitForSecondsRealtime(0.6f);
    AsyncOperation sceneLoading = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

    sceneLoading.completed += (AsyncOperation asyncOperation) =>
    {
      GetComponent<Animator>().SetBool("loaded", true);
    };
  }

  public void DeactivateScene()
  {
    SceneManager.UnloadSceneAsync("Transition", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
  }
}
