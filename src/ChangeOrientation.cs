/*
 * Locks the screen at Start to portrait or to landscape-left, depending on the inspector flag.
 */
using UnityEngine;

public class ChangeOrientation : MonoBehaviour
{
    public bool portrait;

    private void Start()
    {
        if (portrait)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
