/*
 * Debounces a button: Clicked fires the click animation trigger and ignores further clicks for 0.8
 * seconds. The wait uses real time, so the cooldown still ends while the game is paused.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ConfigButtons : MonoBehaviour
{
    public bool canClick=true;
    public void Clicked()
    {
        if(canClick){
            StartCoroutine(clickWait());
            canClick=false;
        }
    }
    IEnumerator clickWait()
    {   
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("click");
        yield return new WaitForSecondsRealtime(0.8f);
        canClick=true;
    }
}
