/*
 * Reloads build scene 0 when a server JSON reply contains an expired status. The match is exact
 * text with no spaces.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalFunctions : MonoBehaviour
{
    public static void CheckStatus(string Json)
    {
        if (Json.Contains("\"status\":\"expired\""))
        {
            SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
        }
    }
}
