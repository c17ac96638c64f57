/*
 * Disables its button on Awake and re-enables it one scaled second later through a coroutine, so
 * the button cannot be clicked right after the object appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoActivate : MonoBehaviour
{
    Button thisbtn;

    void Awake()
    {
        thisbtn =GetComponent<Button>();
        thisbtn.interactable=false;
        StartCoroutine(AfterAwake());
    }
    System.Collections.IEnumerator AfterAwake()
    {
        yield return new WaitForSeconds(1f);
        thisbtn.interactable=true;
    }
}
