/*
 * One row of the microphone list that shows a device name; when picked, it restyles itself as
 * chosen, reverts the previous row and has the controller save and report its index. Static fields
 * hold the chosen index and row shared by every row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MicroOption : MonoBehaviour
{
    string nameMicro = "";
    int thisIndexMicro;
    bool thisChosen = false;
    public static int chosenMic;

    public static MicroOption optionChosen;

    public void SetInfo(string name, int thisIndex)
    {
        nameMicro = name;
        thisIndexMicro = thisIndex;
        var txt = GetComponentInChildren<Text>();
        txt.text = nameMicro;
    }

    public void ClickOnThis()
    {
        SetThis(true);
    }
    /// <summary>
    /// firstTime skips reverting optionChosen, which during a rebuild may be null or point at a
    /// destroyed row.
    /// </summary>
    public void SetThis(bool chosen, bool firstTime = false)
    {
        var control = MicroPhoneChoose_Contorl.instance;

        if (chosen)
        {
            // Picking the row that is already chosen does nothing, so no save or report repeats.
            if (!thisChosen)
            {
                var txt = GetComponentInChildren<Text>();
                txt.color = control.chosenColor;
                var img = GetComponent<Image>();
                img.sprite = control.chosen;
                chosenMic = thisIndexMicro;
                if (!firstTime)
                {
                    optionChosen.SetThis(false);
                }
                optionChosen = this;
                thisChosen = true;
                MicroPhoneChoose_Contorl.instance.UpdateFile(thisIndexMicro.ToString());
            }
        }
        else
        {
            var txt = GetComponentInChildren<Text>();
            txt.color = Color.white;
            var img = GetComponent<Image>();
            img.sprite = control.notChosen;
            thisChosen = false;
        }
    }
}
