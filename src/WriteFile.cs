/*
 * Reads and writes small files under Application.persistentDataPath. These are login.txt, whose
 * presence counts as a logged-in session, micro.txt with the chosen microphone index, and
 * tempAudio.wav. CreateFile writes the login line and starts RobotData.RegisterRobotLogin with the
 * parsed numbers and CheckMicro's index. CreateAudio saves a clip through SavWav, and loadAudio
 * reads that WAV back through WWW into audioLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class WriteFile : MonoBehaviour
{
    public AudioClip audioLoaded;

    string getFile(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    public int CheckMicro()
    {
        int micro = 0;

        string path = getFile("micro.txt");
        if (File.Exists(path))
        {
            string text = File.ReadAllText(path);
            // Convert.ToInt32 throws FormatException if the file holds non-numeric text.
            micro = Convert.ToInt32(text);

            // An index past the present devices resets to 0 and the file is rewritten; a stored 2
            // with two microphones becomes 0.
            if (micro >= Microphone.devices.Length)
            {
                micro = 0;

                File.Delete(path);

                File.WriteAllText(path, "0");
            }
        }
        else
        {
            // A missing file is created holding "0", so later calls find it.
            File.WriteAllText(path, "0");
        }

        return micro;
    }

    public bool checkFile()
    {
        if (!File.Exists(getFile("login.txt")))
        {

            return false;
        }

        return true;
    }

    public void Error(string error)
    {
        Text txt = GameObject.Find("txtError").GetComponent<Text>();
        txt.text = error;
    }
    public void DeleteFile()
    {
        File.Delete(getFile("login.txt"));
    }

    public void CreateFile(string usuario, string senha, string reference, string iplocal, string idunit, string userType)
    {
        // Semicolon-separated: reference plus ".dbo.", user, an empty field, local IP, unit id and
        // user type; senha is passed to the registration call and not written here.
        string input = reference + ".dbo.;" + usuario + ";;" + iplocal + ";" + idunit + ";" + userType;
        File.WriteAllText(getFile("login.txt"), input);

        // The file is already written before these conversions run, so a non-integer user, unit or
        // type throws with login.txt in place.
        StartCoroutine(RobotData.RegisterRobotLogin(
            Convert.ToInt32(usuario),
            Convert.ToInt32(idunit),
            Convert.ToInt32(userType),
            senha,
            reference + ".dbo.",
            CheckMicro()
        ));
    }

    public void CreateAudio(AudioClip clip)
    {
        Debug.Log(clip.length);
        SavWav.Save("tempAudio", clip);
    }

    public void GetAudioClip()
    {

        StartCoroutine(loadAudio());
    }

    public IEnumerator loadAudio()
    {

        WWW request = getAudioFile("file://" + Application.persistentDataPath + "/tempAudio.wav");

        yield return request;

        audioLoaded = request.GetAudioClip();
        Debug.Log(audioLoaded.length);
        audioLoaded.name = "tempAudio.wav";
    }

    public WWW getAudioFile(string path)
    {
        return new WWW(path);
    }
}
