/*
 * A purchase confirmation dialog: it shows an item's group, name and price, allows confirming only
 * when the screen's coin count covers the price, and asks APICustomize to buy it. After the server
 * accepts, it unlocks the item and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeBuyScreen : MonoBehaviour
{
    public static CustomizeBuyScreen instance;

    string nameResourceToBuy;
    int coinsValue;
    public Text txtCoins_01;
    public Text txtCoins_02;
    public Outline outline;
    public Text backTxt;


    private void Awake()
    {
        instance = this;
    }

    public void SetInfo(string group, string nameItem, string resource, int value)
    {
        Text thisText = transform.Find("txtConfirm").GetComponent<Text>();

        thisText.text = "Do you want to buy the <b>" + group + "</b> item: <color=#C02C89>" + nameItem + "</color> ?";

        // Builds the same group_resource form that boughtItens uses: "Eyes" and "Green" give
        // "Eyes_Green".
        nameResourceToBuy = group + "_" + resource;

        Debug.Log(nameResourceToBuy);

        coinsValue = value;
        txtCoins_01.text = coinsValue.ToString();
        txtCoins_02.text = coinsValue.ToString();

        CustomizeIxneno_Screen main = CustomizeIxneno_Screen.instance;

        // Compares against the screen's coin copy. A price above it disables the confirm button
        // and tints the outline and backing text red; otherwise it uses a dark grey.
        if (coinsValue > main.coins)
        {
            transform.Find("BtnConfirm").GetComponent<Button>().interactable = false;
            outline.effectColor = Color.red;
            backTxt.color = Color.red;

        }
        else
        {
            transform.Find("BtnConfirm").GetComponent<Button>().interactable = true;
            outline.effectColor = new Color(0.22f, 0.22f, 0.22f, 1);
            backTxt.color = new Color(0.22f, 0.22f, 0.22f, 1);

        }
    }

    public void Buy()
    {
        CustomizeIxneno_Screen main = CustomizeIxneno_Screen.instance;

        // Checked again because the button state was set when the dialog opened.
        if (coinsValue <= main.coins)
        {
            APICustomize.instance.BuyItem(nameResourceToBuy, coinsValue);
        }
    }

    /// <summary>
    /// Called by APICustomize only after a 200 reply. The screen keeps its own coin count, so it is
    /// lowered here as well as in APICustomize.
    /// </summary>
    public void BoughtItemReady()
    {
        CustomizeIxneno_Screen.instance.LiberarItemComprado(nameResourceToBuy);
        CustomizeIxneno_Screen.instance.coins -= coinsValue;
        CustomizeIxneno_Screen.instance.UpdateCoins();
        gameObject.SetActive(false);

    }

    public void NotBuy()
    {
        gameObject.SetActive(false);
    }

}
