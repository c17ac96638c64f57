/*
 * Plays a sleeping character animation on the attached UI Image by loading numbered sprites from
 * Resources, one every 0.04 s of real time. Start loops frames 116 to 174 until clickAwake is
 * true. StopNAwake ends that loop through StopAllCoroutines and sets the child Animator's "wakeup"
 * flag. It then plays frames 108 down to 0, destroys the EffectSleep object and calls WakeUpIxneno
 * on the Controller's OpenAp.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IxnenoSleep : MonoBehaviour
{
    Image thisImg;

    public bool clickAwake = false;

    void Start()
    {
        thisImg = GetComponent<Image>();
        StartCoroutine(RollImage());
    }

    public void StopNAwake()
    {
        StopAllCoroutines();
        Animator anime = GetComponentInChildren<Animator>();
        anime.SetBool("wakeup",true);
        StartCoroutine(RollAwake());
    }

    IEnumerator RollAwake()
    {
        yield return runAnimeGlassNegative("Ixneno Sleeping - _00","Sleeping",0,108);
        Destroy(GameObject.Find("EffectSleep"));
        OpenAp ap = GameObject.Find("Controller").GetComponent<OpenAp>();
        ap.WakeUpIxneno();
    }

    IEnumerator RollImage()
    {
        // clickAwake is only checked between full passes, so setting it lets the current pass
        // finish.
        while (!clickAwake)
        {
            yield return runAnimeGlass("Ixneno Sleeping - _00", "Sleeping", 174, 116);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Counts up from startFrame to endFrame inclusive; note that endFrame comes before startFrame
    /// in the parameters.
    /// </summary>
    IEnumerator runAnimeGlass(string nameBase, string folderName, int endFrame, int startFrame)
    {

        int index = startFrame;

        while (index <= endFrame)
        {

            string spriteName;

            // Pads the frame number to three digits: 7 becomes "007", 42 becomes "042", and 116
            // stays "116", giving for example "Mitsuku/Sleeping/Ixneno Sleeping - _00116".
            if (index < 10)
            {
                spriteName = nameBase + "00" + index;
            }
            else if (index >= 10 && index < 100)
            {
                spriteName = nameBase + "0" + index;
            }
            else
            {
                spriteName = nameBase + index;
            }

            thisImg.sprite = Resources.Load<Sprite>("Mitsuku/" + folderName + "/" + spriteName);

            index++;

            yield return new WaitForSecondsRealtime(.04f);

        }
    }

    /// <summary>
    /// Mirror of runAnimeGlass that counts down from startFrame to endFrame inclusive, with the
    /// same three-digit padding.
    /// </summary>
    IEnumerator runAnimeGlassNegative(string nameBase, string folderName, int endFrame, int startFrame)
    {

        int index = startFrame;

        while (index >= endFrame)
        {

            string spriteName;

            if (index < 10)
            {
                spriteName = nameBase + "00" + index;
            }
            else if (index >= 10 && index < 100)
            {
                spriteName = nameBase + "0" + index;
            }
            else
            {
                spriteName = nameBase + index;
            }

            thisImg.sprite = Resources.Load<Sprite>("Mitsuku/" + folderName + "/" + spriteName);

            index--;

            yield return new WaitForSecondsRealtime(.04f);

        }
    }
}
