/*
 * Drives the customization screen. Inspector-set packs, each one group of items, become group
 * buttons at Start. It waits for APICustomize's profile, maps each current item to its pack by
 * position, downloads the chosen images, shows the coins, then hides the loading object. Opening a
 * group builds option buttons that are marked owned or locked from boughtItens. Picking an owned
 * option downloads its image, a locked one opens the buy dialog, and EndEditing sends every pack's
 * choice back to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CustomizeIxneno_Screen : MonoBehaviour
{

    [System.Serializable]
    public class ResourcePack
    {
        /// <summary>
        /// The group name, used to match catalog groups and as the prefix in group_resource entries
        /// and image file names.
        /// </summary>
        public string prephrase;
        public Sprite imgModel;
        /// <summary>
        /// The resource of the item currently worn in this group.
        /// </summary>
        public string chosen;
        public List<Resource> resources;
        /// <summary>
        /// Every Image here shows the chosen item's picture.
        /// </summary>
        public List<Image> imgsToAffect;
    }

    [System.Serializable]
    public class Resource
    {
        public string name;
        public string resource;
        public int valueThis;
    }


    public List<ResourcePack> resources;
    public GameObject objModel;
    public GameObject objModelOption;
    public GameObject objOption;
    public GameObject ObjEdit;
    public Transform options;
    public Sprite sprChosen, sprNotChosen;

    GameObject loadObj;
    GameObject blockObj;

    private Text txtCoins_01;
    private Text txtCoins_02;
    public int coins;
    private GameObject confirmScreen;

    public static CustomizeIxneno_Screen instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // GameObject.Find only returns active objects, so these must be active when Start runs;
        // they are hidden right after being found.
        confirmScreen = GameObject.Find("ConfirmBuy");
        confirmScreen.SetActive(false);


        blockObj = GameObject.Find("Block");
        blockObj.SetActive(false);


        Transform groupComponents = GameObject.Find("Group_EditOptions").transform;


        for (int i = 0; i < resources.Count; i++)
        {
            GameObject thisCustomize = Instantiate(objModel, groupComponents);
            CustoMizeItem thisCustomizeComponent = thisCustomize.GetComponent<CustoMizeItem>();
            thisCustomizeComponent.SetInfo(resources[i].prephrase, i, resources[i].imgModel);

        }


        StartCoroutine(CheckItensWait());
    }


    /// <summary>
    /// The option buttons of the group now open; GoBackToMenu clears it.
    /// </summary>
    List<CustomizeOption> customizeOptions = new List<CustomizeOption>();


    public void SetListOfOptions(APICustomize.GetItensResponse[] itensResponse)
    {
        foreach (ResourcePack resourcesPack in resources)
        {
            // The catalog replaces any inspector-set items.
            resourcesPack.resources = new List<Resource>();
            resourcesPack.resources.Clear();
        }
        foreach(APICustomize.GetItensResponse itensResp in itensResponse)
        {
                for (int i = 0; i < resources.Count; i++)
                {
                    if(resources[i].prephrase == itensResp.group)
                    {
                        Resource resourceAdd = new Resource();
                        resourceAdd.name = itensResp.appearName;
                        resourceAdd.resource = itensResp.resourceName;
                        resourceAdd.valueThis = itensResp.cost;

                        resources[i].resources.Add(resourceAdd);

                        // Ends the search once a pack with the same group is found, so each item
                        // goes into the first matching pack; items with no matching pack are
                        // dropped.
                        i = 999999;
                    }
                }
        }
    }

    IEnumerator CheckItensWait()
    {
        APICustomize api = APICustomize.instance;


        // Polls four times a second in real time until the profile exists.
        while (!api.checkdItens)
        {
            yield return new WaitForSecondsRealtime(0.25f);
        }

        string actualItens = api.actualItens;

        string[] itensSeparados = actualItens.Split(';');

        for (int i = 0; i < resources.Count; i++)
        {
            // Entry i belongs to pack i. The text after the last '_' is kept, so "Eyes_Blue" sets
            // chosen to "Blue". The list needs at least as many entries as there are packs.
            string[] resourcesplit = itensSeparados[i].Split('_');

            string thisIten = resourcesplit[resourcesplit.Length - 1];
            resources[i].chosen = thisIten;

        }

        // Images load before the coins appear and the loading object is hidden.
        yield return StartCoroutine(DownloadChosens());

        coins = api.coins;
        txtCoins_01 = GameObject.Find("txtCoinsBack").GetComponent<Text>();
        txtCoins_02 = GameObject.Find("txtCoins").GetComponent<Text>();
        UpdateCoins();

        // Found only now, so "Load" must still be active at this point.
        loadObj = GameObject.Find("Load");
        loadObj.SetActive(false);

    }

    public void EndEditing()
    {
        // Shows the loading object again while the save request runs.
        loadObj.SetActive(true);
        List<string> resourcesToBack = new List<string>();

        foreach (ResourcePack resource in resources)
        {
            // Builds "Eyes" + "_" + "Blue", the format UpdateActual joins into the current list.
            resourcesToBack.Add(resource.prephrase + "_" + resource.chosen);
        }

        APICustomize.instance.UpdateActual(resourcesToBack);

    }


    IEnumerator DownloadChosens()
    {
        for (int i = 0; i < resources.Count; i++)
        {

            for (int j = 0; j < resources[i].resources.Count; j++)
            {
                Debug.Log(resources[i].resources[j].resource + ", " + resources[i].chosen);
                if (resources[i].resources[j].resource == resources[i].chosen)
                {


                    yield return StartCoroutine(DownloadPhoto(i, j));

                    Debug.Log("Downloading");
                    // Stops after the first match, so each pack downloads at most one image, one
                    // pack at a time.
                    j = 99999;

                }
            }
        }
    }

    public void UpdateCoins()
    {
        txtCoins_01.text = coins.ToString();
        txtCoins_02.text = coins.ToString();
    }




    /// <summary>
    /// Only options that are not blocked change: the one whose index matches is highlighted and its
    /// image downloaded, and the rest are reset. The choice is stored even when no option matches.
    /// </summary>
    public void ChoseThisOne(int group, int which)
    {
        foreach(CustomizeOption customOpt in customizeOptions)
        {
            if (!customOpt.CheckBlockStatus())
            {
                if (customOpt.indexThis == which)
                {
                    customOpt.SetThisOn();

                    StartCoroutine(DownloadPhoto(group, which));
                }
                else
                {
                    customOpt.SetThisOff();
                }
            }
        }

        resources[group].chosen = resources[group].resources[which].resource;

    }



    IEnumerator DownloadPhoto(int group, int which)
    {
        // Block stays active until the image is applied.
        blockObj.SetActive(true);

        // Resource "0" means no item: the images are cleared and made fully transparent, with no
        // download.
        if (resources[group].resources[which].resource == "0")
        {
            foreach (Image imgToAffect in resources[group].imgsToAffect)
            {
                imgToAffect.sprite = null;
                imgToAffect.color = new Color(1f, 1f, 1f, 0f);
            }

        }
        else
        {
            // Example: pack "Eyes" with resource "Blue" loads Eyes_Blue.png from the
            // ReadingFile.iploc host.
            string url = "http://" + ReadingFile.iploc + "/ixnenoGamesResources/CustomizeIxneno/" + resources[group].prephrase + "_" + resources[group].resources[which].resource + ".png";


            using (WWW www = new WWW(url))
            {
                yield return www;

                // The sprite's pivot is the bottom-left corner.
                Sprite imgSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));

                foreach (Image imgToAffect in resources[group].imgsToAffect)
                {
                    imgToAffect.sprite = imgSprite;
                    imgToAffect.color = new Color(1f, 1f, 1f, 1f);
                }
            }

        }

        blockObj.SetActive(false);
    }


    /// <summary>
    /// Swaps to the edit panel and creates one option per item in the group. An option is locked
    /// when its group_resource name does not appear anywhere in boughtItens. Otherwise it is
    /// highlighted if it matches the pack's chosen item.
    /// </summary>
    public void OpenCustomization(int index)
    {
        objOption.SetActive(false);
        ObjEdit.SetActive(true);


        string ItensBought = APICustomize.instance.boughtItens;

        

        for (int i = 0; i < resources[index].resources.Count; i++)
        {
            GameObject newOption = Instantiate(objModelOption, options);
            CustomizeOption optionComponent = newOption.GetComponent<CustomizeOption>();

            customizeOptions.Add(optionComponent);

            optionComponent.SetInfo(resources[index].resources[i].name, false, index, i);

            //Verificar se o item está comprado.
            string itemName = resources[index].prephrase + "_" + resources[index].resources[i].resource;

            if (!ItensBought.Contains(itemName))
            {
                optionComponent.SetThisBlocked();
            }
            else if (resources[index].chosen == resources[index].resources[i].resource)
            {
                optionComponent.SetThisOn();
            }
        }
    }

    public void GoBackToMenu()
    {
        // The child count is read once. Destroy only takes effect at the end of the frame, so the
        // indices stay valid during the loop.
        for (int i = options.childCount, j = 0; j < i; j++)
        {
            Destroy(options.GetChild(j).gameObject);
        }

        customizeOptions.Clear();

        objOption.SetActive(true);
        ObjEdit.SetActive(false);
    }

    public void LiberarItemComprado(string nameItem)
    {
        // The prefix comes from the first option's group, so at least one group's options must be
        // open.
        string item = resources[customizeOptions[0].indexgroup].prephrase + "_";

        foreach (CustomizeOption customOpt in customizeOptions)
        {
            // Rebuilds each option's group_resource name to compare with the purchased one.
            string nameFind = item + resources[customOpt.indexgroup].resources[customOpt.indexThis].resource;
            Debug.Log(nameFind + ", " + nameItem);
            if (nameFind == nameItem)
            {
                customOpt.Unblock();
                // Unblocked first so that ChooseThis selects the item rather than reopening the
                // buy dialog.
                customOpt.ChooseThis();
                return;
            }
        }
    }

    /// <summary>
    /// Activates the dialog before passing it the item, so it can be shown and filled for a locked
    /// option.
    /// </summary>
    public void ChooseToBuyItem(int group, int which)
    {
        confirmScreen.SetActive(true);
        CustomizeBuyScreen confirmComponent = confirmScreen.GetComponent<CustomizeBuyScreen>();
        confirmComponent.SetInfo(resources[group].prephrase, resources[group].resources[which].name, resources[group].resources[which].resource, resources[group].resources[which].valueThis);
    }
}
