/*
 * Helpers for the login and logout visuals. One sets the persistent camera's logOut flag, and one
 * inserts FundoFalso as trBackground's second child and triggers the login canvas. EndAnimeLoad
 * moves trBackground under Canvas - Background and rebinds that canvas's Animator.
 */
using UnityEngine;

public class SupportAnimeCall : MonoBehaviour
{
    public Transform trBackground;

    public void CameraLogOut()
    {
        Animator animator = GameObject.Find("MainMenu Camera").GetComponent<Animator>();
        animator.SetBool("logOut", true);
    }

    public void CreateFakeBackground()
    {
        GameObject mask = Instantiate(Resources.Load<GameObject>("FundoFalso"), trBackground);
        mask.transform.SetSiblingIndex(1);
        mask.name = "FundoFalso";

        GameObject.Find("Canvas - Login").GetComponent<Animator>().SetTrigger("login");
    }

    public void EndAnimeLoad()
    {
        Transform trMain = GameObject.Find("Canvas - Background").transform;
        trBackground.SetParent(trMain);
        Animator anime = trMain.GetComponent<Animator>();
        anime.Rebind();
    }
}
