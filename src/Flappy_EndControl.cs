/*
 * End-screen buttons that reset timeScale, which is set to 0 when a run ends, before retrying or
 * loading scene 9.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Flappy_EndControl : MonoBehaviour
{
   public void RetryScene()
   {
       Time.timeScale=1;
       Flappy_Spawner.instance.RestartLevel();
   }
   public void BackToMenu()
   {
       Time.timeScale=1;
       SceneManager.LoadSceneAsync(9);
   }
}
