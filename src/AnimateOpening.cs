/*
 * Caches the Image components of the scene objects named Plane and All on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateOpening : MonoBehaviour
{
    Image plane, all;
    void Start()
    {
        plane = GameObject.Find("Plane").GetComponent<Image>();
        all = GameObject.Find("All").GetComponent<Image>();
    }
}
