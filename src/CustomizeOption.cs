/*
 * One option button in an open group. It stores its group and item index, switches between
 * highlighted, normal and locked looks, and on press either selects the item on the screen or
 * opens the buy dialog when locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeOption : MonoBehaviour
{
    public int indexgroup;
    public int indexThis;

    /// <summary>
    /// While true, ChoseThisOne skips this option, and pressing it opens the buy dialog instead of
    /// selecting the item.
    /// </summary>
    bool blocked = false;

    bool chosen;

    public void SetInfo(string name, bool chosen, int group, int thisIndex)
    {
        Text myName = GetComponentInChildren<Text>();

        myName.text = name;
        indexgroup = group;

        indexThis = thisIndex;

    }

    public void SetThisOn()
    {
        Text myName = transform.Find("Name").GetComponent<Text>();

        myName.color = new Color(0.64f, 0f, 0.44f);

        GetComponent<Image>().sprite = CustomizeIxneno_Screen.instance.sprChosen;

    }

    public bool CheckBlockStatus()
    {
        return blocked;
    }

    public void SetThisOff()
    {
        Text myName = transform.Find("Name").GetComponent<Text>();

        myName.color = Color.white;

        GetComponent<Image>().sprite = CustomizeIxneno_Screen.instance.sprNotChosen;

    }

    /// <summary>
    /// Resets only the tint and the flag; the sprite is left for ChooseThis to set next.
    /// </summary>
    public void Unblock()
    {
        blocked = false;
        Image img = GetComponent<Image>();

        img.color = Color.white;
    }

    /// <summary>
    /// Locked options reuse the chosen sprite and text color, darkened by a dark tint on the image.
    /// </summary>
    public void SetThisBlocked()
    {
        Text myName = transform.Find("Name").GetComponent<Text>();

        myName.color = new Color(0.64f, 0f, 0.44f);

        Image img = GetComponent<Image>();

        img.sprite = CustomizeIxneno_Screen.instance.sprChosen;

        img.color = new Color(0.2830189f, 0.02f, 0.1996306f);

        blocked = true;
    }

    /// <summary>
    /// Routes the press by the blocked flag: owned items are selected, locked ones go to the buy
    /// dialog.
    /// </summary>
    public void ChooseThis()
    {
        if (!blocked)
            CustomizeIxneno_Screen.instance.ChoseThisOne(indexgroup, indexThis);
        else
            CustomizeIxneno_Screen.instance.ChooseToBuyItem(indexgroup,indexThis);


    }
}
