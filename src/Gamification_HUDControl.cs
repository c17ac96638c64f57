/*
 * A singleton HUD that shows or hides a game's info panel and loads the chosen scene. ReceiveInfo
 * stores the info and the scene index, then DisplayInfo plays the panel animation, shifts the
 * follow camera's offset 4 units to the right, puts the player in its ready state and zooms the
 * camera. HideInfo undoes all of these but keeps the stored index, so LoadGame loads whichever
 * index was received last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Gamification_HUDControl : MonoBehaviour {
    public Animator anim;
    public Text gameTitleTxt, gameDescTxt;
    public static Gamification_HUDControl instance;
    public int sceneToLoad = 0;
    private Gamification_GameInfo toShow;
    private Animator animeCamera;
    public void Awake()
    {
        instance = this;
        animeCamera = GameObject.Find("CameraMove").GetComponent<Animator>();
        // When the scene's main camera is not named "Main Camera", the object named "MainMenu
        // Camera" is destroyed.
        if (Camera.main.name != "Main Camera")
        {
            Destroy(GameObject.Find("MainMenu Camera"));
        }
    }
    public void ReceiveInfo(Gamification_GameInfo rInfo, int n)
    {
        Debug.Log("Scene is: " + n);
        toShow = rInfo;
        sceneToLoad = n;
        DisplayInfo();
    }
    public void DisplayInfo()
    {
        if(toShow!= null)
        {
            anim.SetTrigger("Display");
            gameTitleTxt.text = toShow.gameTitle;
            gameDescTxt.text = toShow.gameDescription;
            Gamification_CameraMove.instance.dif = new Vector2(4f, 0);
            Gamification_PlayerMove.instance.SetAnime(true);
            animeCamera.SetBool("zoom", true);
        }
    }
    public void HideInfo()
    {
        anim.SetTrigger("Hide");
        Gamification_CameraMove.instance.dif = new Vector2(0, 0);
        Gamification_PlayerMove.instance.SetAnime(false);
        animeCamera.SetBool("zoom", false);
    }

    public void LoadGame()
    {
        Debug.Log("Scene Loading: " + sceneToLoad);
        SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Single);
    }
}
