/*
 * Runs the character customization feature's server calls and holds its profile data. The static
 * instance is set in Awake, where the token is also read from PlayerPrefs; every request sends it
 * as a header. Start either fetches the item catalog and then the player's profile, or fetches the
 * profile alone. The profile is stored in actualItens, boughtItens and coins, and checkdItens
 * turns true once it is ready; CustomizeIxneno_Screen polls that flag before reading them. Buying,
 * saving the current items and adding coins each post a form built from ReadingFile's user and
 * unit ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class APICustomize : MonoBehaviour
{
    /// <summary>
    /// Points to whichever instance ran Awake last; the screen classes reach the profile and the
    /// requests through it.
    /// </summary>
    public static APICustomize instance;
    private string token;
    private void Awake()
    {
        instance = this;

        // Read in Awake so it is set before Start launches any request that sends it.
        token = PlayerPrefs.GetString("token");

    }

    /// <summary>
    /// Turns true only after a profile is loaded by checkItens or filled with defaults by
    /// InsertNewProfile.
    /// </summary>
    public bool checkdItens = false;
    /// <summary>
    /// A list of group_resource entries, each ending in ';', such as "Eyes_Blue;Face_0;", in the
    /// same order as the screen's packs.
    /// </summary>
    public string actualItens;
    /// <summary>
    /// Same format as actualItens, holding every owned entry; new purchases are appended to the
    /// end.
    /// </summary>
    public string boughtItens;
    public int coins;
    /// <summary>
    /// When true, Start loads the catalog first and checkItens runs only after a 200 catalog reply.
    /// </summary>
    public bool checkItensOnStart = true;

    void Start()
    {
        if (checkItensOnStart)
        {
            StartCoroutine(GetItensCustomize());
        }
        else
        {
            StartCoroutine(checkItens());
        }
    }

    IEnumerator GetItensCustomize()
    {
        // Both profile requests build their path from ReadingFile fields, so nothing is sent until
        // ReadingFile.canGo turns true.
        while (!ReadingFile.canGo)
            yield return new WaitForEndOfFrame();


        string path = ReadingFile.route + "/api/customize/getItensCustomize";

        using (UnityWebRequest www = UnityWebRequest.Get(path))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            // A transport or HTTP error makes it wait one frame and start a fresh copy of itself,
            // so the catalog request repeats until some reply arrives.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                yield return new WaitForEndOfFrame();
                StartCoroutine(GetItensCustomize());
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);

                GetItens getItens = JsonUtility.FromJson<GetItens>(Json);

                Debug.Log(Json);


                // Only a 200 status passes the catalog to the screen, if one exists, and goes on
                // to load the profile; any other status ends here with checkdItens still false.
                if (getItens.status == 200)
                {
                    if (CustomizeIxneno_Screen.instance != null)
                    {
                        CustomizeIxneno_Screen.instance.SetListOfOptions(getItens.response);
                    }

                    yield return new WaitForEndOfFrame();
                    StartCoroutine(checkItens());
                }
            }
        }

    }

    /// <summary>
    /// Shapes for JsonUtility: field names must match the JSON keys, and the types must be public,
    /// serializable classes.
    /// </summary>
    [Serializable]
    public class GetItens
    {
        public int status;
        public GetItensResponse[] response;
    }

    [Serializable]
    public class GetItensResponse
    {
        public string appearName;
        public string resourceName;
        public string group;
        public int cost;
    }



    /// <summary>
    /// Public so other code can run it again to reload the profile; it is not retried after a
    /// transport error.
    /// </summary>
    public IEnumerator checkItens()
    {
        while (!ReadingFile.canGo)
            yield return new WaitForEndOfFrame();
        
        string path = ReadingFile.route + "/api/customize/getInfo/" + ReadingFile.idmatricula + "/" + ReadingFile.idUnit;
        Debug.Log(ReadingFile.idmatricula + ", " + ReadingFile.idUnit);


        using (UnityWebRequest www = UnityWebRequest.Get(path))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);

                GetInfo getInfo = JsonUtility.FromJson<GetInfo>(Json);

                Debug.Log(Json);


                // Only the first profile in the reply is used.
                if (getInfo.status == 200 && getInfo.response.Length != 0)
                {

                    actualItens = getInfo.response[0].actualItens;
                    boughtItens = getInfo.response[0].boughtItens;
                    coins = getInfo.response[0].coins;

                    checkdItens = true;
                }
                else
                {
                    // Any other reply creates a new profile, but only when the reply's error field
                    // is empty.
                    if (getInfo.error == "")
                    {
                        StartCoroutine(InsertNewProfile());
                    }

                }
            }
        }
    }



    /// <summary>
    /// Registers a profile for the current user and unit. On any successful reply it writes local
    /// defaults without reading the body: zero coins and a starter set of items.
    /// </summary>
    IEnumerator InsertNewProfile()
    {
        string path = ReadingFile.route + "/api/customize/insertNew";

        WWWForm form = new WWWForm();
        form.AddField("idUser", ReadingFile.idmatricula);
        form.AddField("idUnit", ReadingFile.idUnit);


        using (UnityWebRequest www = UnityWebRequest.Post(path, form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);
                coins = 0;
                actualItens = "Eyes_Blue;Cheek_Basica;Face_0;Glasses_0;";
                // Every current default also appears in this list, so those options open as owned
                // rather than locked.
                boughtItens = "Eyes_Blue;Eyes_Green;Eyes_Red;Eyes_Yellow;Eyes_White;Cheek_Basica;Face_0;Glasses_0;";
                checkdItens = true;
            }
        }
    }


    /// <summary>
    /// Lets UI code without its own coroutine start a purchase.
    /// </summary>
    public void BuyItem(string itemToBuy, int coinsValue)
    {
        StartCoroutine(BuyItemCor(itemToBuy, coinsValue));
    }

    IEnumerator BuyItemCor(string itemToBuy, int coinsValue)
    {
        // The server gets the full new list, not just the item: "Eyes_Blue;" plus "Face_2" gives
        // "Eyes_Blue;Face_2;".
        string newBoughtItens = boughtItens + itemToBuy + ";";

        string path = ReadingFile.route + "/api/customize/updateItens";

        WWWForm form = new WWWForm();
        form.AddField("coinsToRemove", coinsValue);
        form.AddField("itemToAdd", newBoughtItens);
        form.AddField("idUser", ReadingFile.idmatricula);
        form.AddField("idUnit", ReadingFile.idUnit);

        using (UnityWebRequest www = UnityWebRequest.Post(path, form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);

                BasicResponseToCheckStatus checkStatus = JsonUtility.FromJson<BasicResponseToCheckStatus>(Json);

                // Local state changes only on a 200 status. CustomizeBuyScreen.instance must
                // exist, because it then unlocks the item and lowers its own coin copy.
                if (checkStatus.status == 200)
                {
                    boughtItens = newBoughtItens;
                    coins -= coinsValue;
                    CustomizeBuyScreen.instance.BoughtItemReady();

                }
            }
        }

    }


    [Serializable]
    public class BasicResponseToCheckStatus
    {
        public int status;
    }


    [Serializable]
    public class GetInfo
    {
        public int status;
        public string error;
        public GetInfoResponse[] response;
    }



    [Serializable]
    public class GetInfoResponse
    {
        public int coins;
        public string actualItens;
        public string boughtItens;
    }



    /// <summary>
    /// Joins the entries, each ending in ';': ["Eyes_Blue", "Face_0"] becomes "Eyes_Blue;Face_0;".
    /// </summary>
    public void UpdateActual(List<string> itens)
    {

        string newActual = "";

        foreach (string resource in itens)
        {
            newActual += resource + ";";
        }

        Debug.Log("Got Here");


        StartCoroutine(UpdateActualCor(newActual));

    }

    IEnumerator UpdateActualCor(string newActual)
    {
        string path = ReadingFile.route + "/api/customize/updateActualItens";

        Debug.Log("Got There");

        WWWForm form = new WWWForm();
        form.AddField("newActuals", newActual);
        form.AddField("idUser", ReadingFile.idmatricula);
        form.AddField("idUnit", ReadingFile.idUnit);

        using (UnityWebRequest www = UnityWebRequest.Post(path, form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);

                BasicResponseToCheckStatus checkStatus = JsonUtility.FromJson<BasicResponseToCheckStatus>(Json);

                if (checkStatus.status == 200)
                {
                    // A 200 status leaves the customization scene.
                    SceneManager.LoadSceneAsync("SampleScene");

                }
                else
                {
                    // Any other status sends the same list again, while a transport error is only
                    // logged.
                    StartCoroutine(UpdateActualCor(newActual));
                }
            }
        }

    }


    /// <summary>
    /// Returns an IEnumerator, so callers must run it with StartCoroutine. It does not change the
    /// local coins field.
    /// </summary>
    public IEnumerator GiveCoins(int coinsToAdd)
    {
        string path = ReadingFile.route + "/api/customize/updateCoins";

        WWWForm form = new WWWForm();
        form.AddField("idUser", ReadingFile.idmatricula);
        form.AddField("idUnit", ReadingFile.idUnit);
        form.AddField("coinsToAdd", coinsToAdd);

        using (UnityWebRequest www = UnityWebRequest.Post(path, form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("token", Uri.EscapeUriString(token));



            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                string Json = www.downloadHandler.text;
                GlobalFunctions.CheckStatus(Json);

            }
        }

    }








    /// <summary>
    /// Accepts a server certificate when a chain can be built for it. Revocation is not checked,
    /// and any exception while parsing or building counts as a rejection.
    /// </summary>
    public class BypassCertificate : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(certificateData);
                X509Chain chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(certificate);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
