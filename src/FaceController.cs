/*
 * Any left click or touch clears OpenAp.faceOpened and unloads the "Rosto" scene together with its
 * embedded objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FaceController : MonoBehaviour
{

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OpenAp.faceOpened = false;
            SceneManager.UnloadSceneAsync("Rosto", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        }
    }
}
