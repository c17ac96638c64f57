/*
 * A button for one customization group: it shows the group's name and image and opens that group's
 * option list on the screen when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustoMizeItem : MonoBehaviour
{
    int indexThisResource;

    public void SetInfo(string nameCustomize, int thisIndex, Sprite thisSprite)
    {

        indexThisResource = thisIndex;

        Text myName = GetComponentInChildren<Text>();

        myName.text = nameCustomize;

        // Expects a child object named "EditImg" that carries an Image.
        Image img = transform.Find("EditImg").GetComponent<Image>();

        img.sprite = thisSprite;

    }

    public void CustomizeThisItem()
    {
        CustomizeIxneno_Screen.instance.OpenCustomization(indexThisResource);
    }

}
