/*
 * Quits the application, or removes this object so the app carries on.
 */
using UnityEngine;

public class UpdateControl : MonoBehaviour
{
    public void updateApp()
    {
        Application.Quit();
    }
    public void DontUpdate()
    {
        Destroy(gameObject);
    }
}
