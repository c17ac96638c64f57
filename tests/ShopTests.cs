/*
 * Exercises the EditIxneno customisation shop against the test server: loading the profile, buying
 * an item, saving worn items on exit, inserting a new profile, blocking a buy without enough
 * coins, and handling an expired token. ShopScene builds the scene in code, with one resource pack
 * per entry in Groups, each tied to an Image under Face, plus a confirm dialog whose button calls
 * Buy. LogIn stores a token issued by the server in PlayerPrefs and writes a matching login file
 * before the scene starts. OpenShop then waits one second and requires the Load overlay to be
 * gone.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : HostTest
{
    public ShopTests()
    {
        Host.SetBuildList("Start", "Login", "SampleScene", "EditIxneno");
        Host.RegisterScene("EditIxneno", ShopScene);
    }

    void LogIn(string login, string password)
    {
        PlayerPrefs.SetString("token", ServerToken(login, password));
        WriteLoginFile(login, password);
    }

    /// <summary>
    /// This order is the order the shop lists its groups in and the index OpenCustomization takes,
    /// so 0 is Eyes and 3 is Glasses.
    /// </summary>
    static readonly string[] Groups = { "Eyes", "Cheek", "Face", "Glasses" };

    /// <summary>The EditIxneno scene: the login reader, the API, the shop screen and its confirm dialog.</summary>
    static void ShopScene()
    {
        new GameObject("ReadingFile", typeof(ReadingFile));
        new GameObject("API", typeof(APICustomize));
        var item = Host.RegisterPrefab("CustomizeItem", g => { g.AddComponent<CustoMizeItem>(); Make("Name", g, typeof(Text)); Make("EditImg", g, typeof(Image)); });
        var option = Host.RegisterPrefab("CustomizeOption", g => { g.AddComponent<Image>(); g.AddComponent<CustomizeOption>(); Make("Name", g, typeof(Text)); });
        var canvas = Make("Canvas");
        var face = Make("Face", canvas);
        var screen = Make("Screen", canvas, typeof(CustomizeIxneno_Screen)).GetComponent<CustomizeIxneno_Screen>();
        screen.resources = Groups.Select(g => new CustomizeIxneno_Screen.ResourcePack
            { prephrase = g, imgsToAffect = new List<Image> { Make("Img" + g, face, typeof(Image)).GetComponent<Image>() } }).ToList();
        screen.objModel = item;
        screen.objModelOption = option;
        screen.objOption = Make("GroupsPanel", canvas);
        Make("Group_EditOptions", screen.objOption);
        screen.ObjEdit = Make("EditPanel", canvas);
        screen.options = Make("Options", screen.ObjEdit).transform;
        foreach (var n in new[] { "Block", "Load" }) Make(n, canvas);
        foreach (var n in new[] { "txtCoinsBack", "txtCoins" }) Make(n, canvas, typeof(Text));
        var confirm = Make("ConfirmBuy", canvas, typeof(CustomizeBuyScreen), typeof(Outline));
        var buy = confirm.GetComponent<CustomizeBuyScreen>();
        Make("txtConfirm", confirm, typeof(Text));
        // The confirm button is wired to Buy here, so clicking it in a test makes the purchase.
        Make("BtnConfirm", confirm, typeof(Button)).GetComponent<Button>().onClick.AddListener(buy.Buy);
        buy.txtCoins_01 = Make("Price1", confirm, typeof(Text)).GetComponent<Text>();
        buy.txtCoins_02 = Make("Price2", confirm, typeof(Text)).GetComponent<Text>();
        buy.backTxt = Make("PriceBack", confirm, typeof(Text)).GetComponent<Text>();
        buy.outline = confirm.GetComponent<Outline>();
    }

    /// <summary>
    /// The options are read fresh on each access, so they belong to whichever group was opened
    /// last.
    /// </summary>
    static CustomizeOption[] Options => GameObject.Find("Options").GetComponentsInChildren<CustomizeOption>();

    void OpenShop()
    {
        Host.Start("EditIxneno");
        Host.Seconds(1);
        Assert.False(GameObject.Find("Load"));
    }

    [Fact]
    public void ShopShowsTheProfileBuysAnItemAndSavesTheWornItems()
    {
        LogIn("1001", "senha123");
        OpenShop();
        // User 1001 starts with 60 coins. The Eyes image gets a texture 4 pixels wide from the
        // profile, and Glasses has no sprite.
        Assert.Equal("60", Find<Text>("txtCoins").text);
        Assert.Equal(new[] { "Eyes", "Cheek", "Face", "Glasses" }, GameObject.Find("Group_EditOptions").GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(4, Find<Image>("ImgEyes").sprite.texture.width);
        Assert.Null(Find<Image>("ImgGlasses").sprite);

        GameObject.Find("Group_EditOptions").transform.GetChild(3).GetComponent<CustoMizeItem>().CustomizeThisItem();
        var sun = Options[2];
        Assert.Equal("Sunglasses", sun.GetComponentInChildren<Text>().text);
        // Sunglasses stays blocked until bought. Confirming spends 50 coins (60 - 50 = 10), puts
        // the sprite on the glasses image and closes the dialog.
        Assert.True(sun.CheckBlockStatus());
        sun.ChooseThis();
        Find<Button>("BtnConfirm").Click();
        Host.Frames(2);
        Assert.False(sun.CheckBlockStatus());
        Assert.Equal("10", Find<Text>("txtCoins").text);
        Assert.NotNull(Find<Image>("ImgGlasses").sprite);
        Assert.False(GameObject.Find("ConfirmBuy"));

        // EndEditing returns to SampleScene and saves the profile: 10 coins, Glasses_Sun among the
        // owned items, and the worn list in Groups order.
        Find<CustomizeIxneno_Screen>("Screen").EndEditing();
        Host.Frames(2);
        Assert.Equal("SampleScene", Host.ActiveScene);
        var profile = Profile(ServerToken("1001", "senha123"), "1001", "1");
        Assert.Contains("\"coins\":10", profile);
        Assert.Contains("Glasses_Sun;", profile);
        Assert.Contains("\"actualItens\":\"Eyes_Green;Cheek_Basica;Face_Freckles;Glasses_Sun;\"", profile);
    }

    [Fact]
    public void NewProfileIsInsertedAndTooFewCoinsBlocksTheBuy()
    {
        // User 1002 has no profile yet, so the shop inserts one with 0 coins.
        LogIn("1002", "abc456");
        OpenShop();
        Assert.Equal("0", Find<Text>("txtCoins").text);
        Find<CustomizeIxneno_Screen>("Screen").OpenCustomization(0);
        var options = Options;
        // With no coins, option 1 is free and choosing it sets chosen to Green. Option 5 stays
        // blocked: the confirm button is disabled and the price backing turns red. Clicking the
        // button anyway buys nothing.
        Assert.False(options[1].CheckBlockStatus());
        Assert.True(options[5].CheckBlockStatus());
        options[1].ChooseThis();
        Assert.Equal("Green", Find<CustomizeIxneno_Screen>("Screen").resources[0].chosen);
        options[5].ChooseThis();
        Assert.False(Find<Button>("BtnConfirm").interactable);
        Assert.Equal(Color.red, Find<Text>("PriceBack").color);
        Find<Button>("BtnConfirm").Click();
        Host.Frames(2);
        Assert.True(options[5].CheckBlockStatus());
    }

    [Fact]
    public void ExpiredTokenSendsTheAppToSceneZero()
    {
        WriteLoginFile();
        // The server never issued this token, so the shop sends the app to Start, which is index 0
        // in the build list.
        PlayerPrefs.SetString("token", "not-issued");
        Host.Start("EditIxneno");
        Host.Frames(3);
        Assert.Equal("Start", Host.ActiveScene);
    }
}
