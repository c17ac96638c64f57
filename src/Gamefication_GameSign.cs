/*
 * A trigger zone on the map that shows a game's info on the HUD when the object named Player
 * enters it, and hides the info when that object leaves. The isShowing flag stops repeated enter
 * or exit events from calling the HUD twice in a row. sceneNumber is passed to the HUD as the
 * build index to load.
 */
using UnityEngine;

public class Gamefication_GameSign : MonoBehaviour
{
    private bool isShowing = false;
    private Animator anim;
    public int sceneNumber;
    public Gamification_GameInfo thisInfo;

    public void OnTriggerEnter2D(Collider2D info)
    {
        if (info.name == "Player")
        {
            if (isShowing != true)
            {
                Gamification_HUDControl.instance.ReceiveInfo(thisInfo, sceneNumber);
                isShowing = true;
            }
        }
    }
    public void OnTriggerStay2D()
    {
    }
    public void OnTriggerExit2D(Collider2D info)
    {
        if (info.name == "Player")
        {
            if (isShowing == true)
            {
                Gamification_HUDControl.instance.HideInfo();
                isShowing = false;
            }
        }
    }
}

/// <summary>
/// Title and description shown on the HUD. It is serializable, so each sign sets them in the
/// inspector.
/// </summary>
[System.Serializable]
public class Gamification_GameInfo
{
    public string gameTitle;
    public string gameDescription;
}
