/*
 * Holds the score, lives and game-over state for the virus game. Viruses call AddPoint when tapped
 * and RemoveHealth when they expire. Every fifth kill advances the wave in WhackSpawnManager, and
 * the wave number also scales the points. Coroutines animate the score and health displays, and
 * FinishGame sets isOver so spawners stop.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WhackManager : MonoBehaviour
{
    public static WhackManager instance;

    /// <summary>
    /// lives starts at 0 and is raised to 3 by AnimateHealth. storedPoints is the target value of
    /// the score animation that is running.
    /// </summary>
    public int points = 0, lives = 0, storedPoints = 0, killed = 0;
    public Animator canvasAnim;
    public Text pointsTxt;
    public Text finalPTxt;
    public Slider healthSld;
    Coroutine currentRunning=null;
    /// <summary>
    /// Slider targets indexed by the number of lives: 0 lives gives 0 and 3 lives gives a full bar.
    /// </summary>
    List<float> healthstates = new List<float>();
    public bool isOver=false, canPlay=false;
    void Awake()
    {
        instance = this;
        points=0;
        lives=0;
        storedPoints=0;
        healthstates.Add(0);
        healthstates.Add(0.34f);
        healthstates.Add(0.67f);
        healthstates.Add(1);
        StartCoroutine(AnimateHealth());
    }
    IEnumerator AnimateHealth()
    {
        yield return new WaitForSeconds(0.5f);
        // Adds the lives one at a time, each animating the slider up about a third: to 0.34, then
        // 0.67, then 1.
        for(int i = 0; i<3;i++)
        {
            lives++;
            yield return StartCoroutine(AnimateHealthDown());
        }
    }
    public void AddPoint()
    {
        killed++;
        // A kill is worth 10 times the wave number, or 10 in wave 0. In wave 3, for example, a
        // kill is worth 30.
        int ptsToAdd=10;
        if(WhackSpawnManager.instance.waveCount>0)
        {
            ptsToAdd*=WhackSpawnManager.instance.waveCount;
        }
        if(currentRunning == null)
        {
            currentRunning=StartCoroutine(slowAddPts(ptsToAdd));
        }
        else{
            // A running score animation is cut short and points jumps to its target before the
            // next one starts, so no added points are lost.
            StopCoroutine(currentRunning);
            canvasAnim.SetBool("AddPts",false);
            points=storedPoints;
            currentRunning=StartCoroutine(slowAddPts(ptsToAdd));
        }
        AdvanceWave();
    }
    public void AdvanceWave()
    {
        if(killed == 5)
        {
            killed=0;
            WhackSpawnManager.instance.UpWave();
        }
    }
    public void RemoveHealth()
    {
        // While lives remain, one is removed and the bar animates down. An expiry at zero lives
        // ends the game, so the fourth miss is fatal.
        if(lives > 0)
        {
            lives--;
            StartCoroutine(AnimateHealthDown());
        }
        else
        {
            FinishGame();
        }
    }
    public void FinishGame()
    {
        isOver=true;
        canvasAnim.SetTrigger("GameOver");
        finalPTxt.text=points.ToString("00000");
        CalculateCoins();
    }
    public void RestartGame()
    {
        SceneManager.LoadSceneAsync(10);
    }
    public void LeaveGame()
    {
        SceneManager.LoadSceneAsync(9);
    }

    public void CalculateCoins()
    {
        // One coin per 1000 points, truncated: 2750 points give 2.
        int coins=points/1000;
        Debug.Log("Total amount of coins given :"+coins);
        StartCoroutine(APICustomize.instance.GiveCoins(coins));
    }

    IEnumerator slowAddPts(int pointsToAdd)
    {
        int startPoints = points;
        int endPoints = points+pointsToAdd;
        storedPoints=endPoints;
        canvasAnim.SetBool("AddPts",true);
        // Ten steps of 0.01 seconds lerp the shown score from its old value toward the new one,
        // then it snaps to the exact target.
        for(float i=0;i<1;i+=0.1f)
        {
            yield return new WaitForSeconds(0.01f);
            pointsTxt.text=Mathf.RoundToInt(Mathf.Lerp(startPoints,endPoints,i)).ToString("00000");
        }
        pointsTxt.text=storedPoints.ToString("00000");
        points=storedPoints;
        canvasAnim.SetBool("AddPts",false);
        currentRunning=null;
    }

    IEnumerator AnimateHealthDown()
    {
        // The bar starts from its current value, so it animates correctly whether lives went up or
        // down.
        float initValue=healthSld.value;
        for(float i=0;i<1;i+=0.1f)
        {
            healthSld.value=Mathf.Lerp(initValue,healthstates[lives],i);
            yield return new WaitForSeconds(0.01f);
        }
        healthSld.value=Mathf.Lerp(initValue,healthstates[lives],1);
    }
}
