/*
 * Plays a looping face animation on a UI Image by swapping sprites loaded from Resources, picking
 * a random clip each time the previous one ends. chooseAnime draws a number and runs one frame
 * loop to completion before drawing again, so clips never overlap. Each frame shows for 0.04 real
 * seconds, about 25 frames per second. The sprite name is built from a base name plus a
 * zero-padded frame index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MitsukuFace : MonoBehaviour
{
    private Image img;
    private AudioSource audio;
    public List<AudioClip> audios = new List<AudioClip>();


  // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        audio = GetComponentInChildren<AudioSource>();

        StartCoroutine(chooseAnime());
    }

    IEnumerator chooseAnime()
    {
        while (true)
        {
            // Random.Range with ints excludes the top, so rand is 0 to 224. For example, 130 picks
            // the first branch (99 of 225 values), 18 falls in the 15 to 20 branch (six values),
            // and 0 to 14 picks the last one.
            int rand = Random.Range(0, 225);

            if (rand > 125)
            {
                yield return StartCoroutine(runAnimeGlass("Respiracao -_", "Respiracao", 86, 0, null));
            }
            else if (rand > 100)
            {
                yield return StartCoroutine(runAnimeGlass("Natural Yo_", "Natural 640x360 yo", 70, 58, null));
            }
            else if (rand > 75)
            {
                yield return StartCoroutine(runAnimeGlass("Natural Yo_", "Natural 640x360 yo", 52, 36, null));
            }
            else if (rand > 50)
            {
                yield return StartCoroutine(runAnimeGlass("Natural Yo_", "Natural 640x360 yo", 38, 18, null));
            }
            else if (rand > 20)
            {
                yield return StartCoroutine(runAnimeGlass("Natural Yo_", "Natural 640x360 yo", 18, 0, null));
            }
            else if (rand >= 15)
            {
                yield return StartCoroutine(runAnimeGlass("buttefly_", "Butterfly", 358, 0, null));
            }
            else
            {
                yield return StartCoroutine(runAnimeGlassLess0("Mitsuko Glass _ ", "Glass", 292, 0));
            }


        }
    }

    IEnumerator runAnimeGlass(string nameBase, string folderName, int endFrame, int startFrame, AudioClip clip = null)
    {
        // Frames run from startFrame up to and including endFrame; a start above the end shows
        // nothing.
        int index = startFrame;

        if (clip != null)
        {
            audio.clip = clip;
            audio.Play();
        }

        while (index <= endFrame)
        {
            string spriteName;

            // Pads to three digits: index 7 gives base plus 007, 58 gives base plus 058, and 358
            // gives base plus 358.
            if (index < 10)
            {
                spriteName = nameBase + "00" + index;
            }
            else if (index < 100)
            {
                spriteName = nameBase + "0" + index;
            }
            else
            {
                spriteName = nameBase + index;

            }


            img.sprite = Resources.Load<Sprite>("Mitsuku/" + folderName + "/" + spriteName);

            index++;

            yield return new WaitForSecondsRealtime(0.04f);


        }
    }

    IEnumerator runAnimeGlassLess0(string nameBase, string folderName, int endFrame, int startFrame)
    {
        int index = startFrame;

        while (index <= endFrame)
        {
            string spriteName;

            // Pads to two digits only: index 7 gives base plus 07, and 292 gives base plus 292.
            if (index < 10)
            {
                spriteName = nameBase + "0" + index;
            }
            else
            {
                spriteName = nameBase + index;
            }


            img.sprite = Resources.Load<Sprite>("Mitsuku/" + folderName + "/" + spriteName);

            index++;

            yield return new WaitForSecondsRealtime(0.04f);

        }
    }
}
