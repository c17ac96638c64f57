/*
 * Pauses and resumes the game through animator triggers and Time.timeScale. Resuming ramps the
 * scale back up in a coroutine. Pausing stops any running ramp first, so the ramp cannot lift the
 * scale off zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Flappy_PauseControl : MonoBehaviour
{
    Animator thisAnim;
    public CanvasGroup thisCG;
    Coroutine running;
    void Awake()
    {
        thisAnim=GetComponent<Animator>();
    }
    public void PauseGame()
    {
        thisAnim.SetTrigger("Pause");
        if(running!=null)
        {
            StopCoroutine(running);
            running=null;
        }
        // The quiz's ramp is stopped too; unpausing ramps the scale back up.
        Flappy_Questions.instance.StopAllCoroutines();
        Time.timeScale=0;
    }
    public void UnpauseGame()
    {
        thisAnim.SetTrigger("Unpause");
        running = StartCoroutine(SlowGoBack());
    }
    public void BackToMenu()
    {
        Time.timeScale=1;
        SceneManager.LoadSceneAsync(9);
    }
    IEnumerator SlowGoBack()
    {
        // Ten steps of 0.1, one every 0.05 real seconds, take about half a second to go from 0 up
        // to 0.9, then the scale is set to 1. A realtime wait is needed because a scaled wait
        // would stall while the scale is 0.
        for(float i=0;i<1;i+=0.1f){
            Time.timeScale=i;
            yield return new WaitForSecondsRealtime(0.05f);
        }
        Time.timeScale=1;
        running=null;
    }
}
