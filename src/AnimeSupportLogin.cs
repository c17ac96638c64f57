/*
 * Starts the login canvas's opening animation, then removes the placeholder background and logo
 * objects, finding each one by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimeSupportLogin : MonoBehaviour
{
    public void StartOpeningAnime()
    {
        GameObject.Find("Canvas - Login").GetComponent<Animator>().SetTrigger("opening");
        Destroy(GameObject.Find("FirstBackGround").GetComponent<Image>());
    }
    public void EndOpening()
    {
        Destroy(GameObject.Find("FundoFalso"));
        Destroy(GameObject.Find("Logo"));
    }
}
