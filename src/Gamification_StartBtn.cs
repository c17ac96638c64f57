/*
 * Connects this object's Button to the HUD's LoadGame, which loads the scene index the HUD stored
 * last.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gamification_StartBtn : MonoBehaviour {

    private Button thisBtn;

    public void Awake()
    {
        thisBtn = GetComponent<Button>();
        thisBtn.onClick.AddListener(StartGame);
    }
	
    public void StartGame()
    {
        Gamification_HUDControl.instance.LoadGame();
    }
}
