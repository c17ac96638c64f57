/*
 * Measures microphone loudness by recording into a looping clip and reading its newest samples
 * every frame. OnEnable and regaining focus start the recording, and OnDisable and losing focus
 * stop it; _isInitialized keeps a focus regain from starting it twice. Update puts the squared
 * peak into the static MicLoudness and testSound and adds it to levelmic, which a coroutine
 * started in Awake clears every half second of real time.
 */
using System.Collections;
using UnityEngine;

public class CheckVolumeChanges : MonoBehaviour
{
    public float testSound;

    private int _sampleWindow = 128;

    public static float MicLoudness;
    private string _device;

    AudioClip _clipRecord;

    bool _isInitialized;

    void Awake()
    {
        StartCoroutine(checklevel());
    }

    private void InitMic()
    {
        if (_device == null) _device = Microphone.devices[0];
        // Looping 999-second clip at 44100 Hz, so the record position wraps around instead of the
        // clip running out.
        _clipRecord = Microphone.Start(_device, true, 999, 44100);
        Debug.Log(_clipRecord);
    }

    private void StopMicrophone()
    {
        Microphone.End(_device);
    }

    float LevelMax()
    {
        float levelMax = 0;
        float[] waveData = new float[_sampleWindow];
        // The read starts 129 samples behind the write position, so the window ends one sample
        // short of the newest data.
        int micPosition = Microphone.GetPosition(null) - (_sampleWindow + 1); // null means the first microphone


        // Right after recording starts fewer than 129 samples exist, so silence is reported.
        if (micPosition < 0) return 0;
        _clipRecord.GetData(waveData, micPosition);
        // Getting a peak on the last 128 samples

        for (int i = 0; i < _sampleWindow; i++)
        {
            // Squaring makes negative and positive swings count alike; a sample of -0.5 gives
            // 0.25.
            float wavePeak = waveData[i] * waveData[i];
            if (levelMax < wavePeak)
            {
                levelMax = wavePeak;
            }
        }
        return levelMax;
    }

    // Update is called every frame

    float levelmic;
    void Update()
    {


        MicLoudness = LevelMax();
        testSound = MicLoudness;
        levelmic += testSound;

    }

    private IEnumerator checklevel()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(.5f);

            levelmic = 0;
        }
    }

    void OnEnable()
    {
        InitMic();
        _isInitialized = true;
    }

    void OnDisable()
    {
        StopMicrophone();
    }

    void OnDestory()
    {
        StopMicrophone();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (!_isInitialized)
            {
                InitMic();
                _isInitialized = true;
            }
        }
        if (!focus)
        {
            StopMicrophone();
            _isInitialized = false;
        }
    }
}
