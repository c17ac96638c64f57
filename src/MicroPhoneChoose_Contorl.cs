/*
 * Builds the microphone list and keeps the saved choice. The choice is stored as text in micro.txt
 * under the persistent data path, loaded into chosenMic and checked against the device count.
 * Every write also starts a coroutine that reports the value. A single static instance is shared
 * with the rows and the tester.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MicroPhoneChoose_Contorl : MonoBehaviour
{
    public Sprite chosen, notChosen;
    public Color chosenColor;
    public GameObject objBtnTest;
    public static MicroPhoneChoose_Contorl instance;
    public string chosenMic;
    void Awake()
    {
        instance = this;
    }

    private List<GameObject> objsMicros = new List<GameObject>();
    public void ListMicros()
    {
        var alignParent = transform.Find("AllignMicros");
        // Rows from the previous listing are destroyed before the new ones are created.
        foreach (var g in objsMicros)
        {
            Destroy(g);
        }
        if (Microphone.devices.Length > 0)
        {
            var txt = transform.Find("txtError").GetComponent<Text>();
            // Alpha 0 hides the error text while keeping its color.
            txt.color = new Color(.4f, .09f, .06f, 0);
            objBtnTest.SetActive(true);
            CheckFile();
            // Convert.ToInt32 throws FormatException if the stored text is not an integer.
            int valueMic = System.Convert.ToInt32(chosenMic);
            // A saved index past the end, e.g. 2 with two devices, falls back to 0 and is saved
            // again.
            if (valueMic >= Microphone.devices.Length)
            {
                valueMic = 0;
                UpdateFile(valueMic.ToString());
            }
            MicroOption.chosenMic = valueMic;
            string[] microDevices = Microphone.devices;
            bool savedFound = false;
            objsMicros.Clear();
            var prefab = Resources.Load("MicroChoose") as GameObject;
            for (int i = 0; i < microDevices.Length; i++)
            {
                var obj = Instantiate(prefab, alignParent);
                var micro = obj.GetComponent<MicroOption>();
                micro.SetInfo(microDevices[i], i);
                objsMicros.Add(obj);
                // Only the row matching the saved index is marked, with firstTime set so that no
                // previous row is reverted.
                if (i == valueMic)
                {
                    savedFound = true;
                    micro.SetThis(true, true);
                }
            }
            // Reached when valueMic is negative, since no row index matches it; the first row is
            // then chosen and its index saved.
            if (!savedFound)
            {
                alignParent.GetChild(0).GetComponent<MicroOption>().SetThis(true, true);
                UpdateFile("0");
            }
        }
        else
        {
            var txt = transform.Find("txtError").GetComponent<Text>();
            // With no devices, the error text is shown at full alpha and the test button is
            // hidden.
            txt.color = new Color(.4f, .09f, .06f, 1);
            objBtnTest.SetActive(false);
        }


    }

    public void UpdateFile(string newMic)
    {
        // The in-memory value is updated first, so readers see it even before the file is written.
        chosenMic = newMic;
        string path = Application.persistentDataPath + "/micro.txt";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.WriteAllText(path, newMic);
        StartCoroutine(RobotData.RegisterRobotMicro(newMic));

    }

    private void CheckFile()
    {
        string path = Application.persistentDataPath + "/micro.txt";
        if (File.Exists(path))
        {
            string valueMic = File.ReadAllText(path);
            chosenMic = valueMic;
        }
        else
        {
            // With no file yet, index 0 is written and used.
            File.WriteAllText(path, "0");
            chosenMic = "0";
        }
    }
}
