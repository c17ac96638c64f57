/*
 * A start panel that finds its child button on Awake. On click, it hides itself through the
 * animator and sets canPlay, which the spawn loop checks before spawning a virus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WhackStartBehaviour : MonoBehaviour
{
    public Button startBtn;
    Animator anim;

    public void Awake()
    {
        anim= GetComponent<Animator>();
        startBtn = GetComponentInChildren<Button>();
        startBtn.onClick.AddListener(HandleClick);
    }

    public void HandleClick()
    {
        anim.SetTrigger("Hide");
        WhackManager.instance.canPlay=true;
    }
}
