/*
 * Runs the microphone test panel. It records five seconds from the device at the shared chosen
 * index while a slider tracks the time, then plays the clip back and hides the panel about five
 * seconds later. The panel starts invisible and click-through through its CanvasGroup.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TestMicro : MonoBehaviour
{
    void Start()
    {
        var cv = GetComponent<CanvasGroup>();
        cv.alpha = 0;
        cv.blocksRaycasts = false;
    }
    public void StartTest()
    {
        StartCoroutine(TestMicroCor());
    }
    IEnumerator TestMicroCor()
    {
        Debug.Log(MicroOption.chosenMic + ", " + MicroPhoneChoose_Contorl.instance.chosenMic + ", " + File.ReadAllText(Application.persistentDataPath + "/micro.txt"));
        var txt = transform.Find("txtTest").GetComponent<Text>();
        var objBtnTest = GameObject.Find("TestMicro");
        // GameObject.Find sees only active objects, so the reference kept here is what reactivates
        // the button at the end.
        objBtnTest.SetActive(false);
        var cv = GetComponent<CanvasGroup>();
        cv.alpha = 1;
        cv.blocksRaycasts = true;
        txt.text = "Say something near your microphone";
        float time = 0;
        var sliderTime = GetComponentInChildren<Slider>();
        sliderTime.maxValue = 5;
        sliderTime.value = 0;
        // A non-looping five-second clip at 20000 Hz; the 5.5 s loop below waits until recording
        // has finished before it is ended.
        var clip = Microphone.Start(Microphone.devices[MicroOption.chosenMic], false, 5, 20000);
        while (time < 5.5f)
        {
            time += Time.deltaTime;
            sliderTime.value = time;
            yield return new WaitForEndOfFrame();
        }
        time = 0;
        Microphone.End(Microphone.devices[MicroOption.chosenMic]);
        var audioSource = GetComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.Play();
        txt.text = "If you're hearing what you said, your microphone is working";
        // Waits out roughly the five-second clip before hiding the panel.
        while (time < 5)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        cv.alpha = 0;
        cv.blocksRaycasts = false;
        objBtnTest.SetActive(true);


    }
}
