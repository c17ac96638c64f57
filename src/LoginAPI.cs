/*
 * Runs the login against the portal server. Start finds the unit dropdown and the input fields,
 * then fetches the unit list every 5 seconds until one reply has status 200, filling the dropdown
 * and unitsList in the same order. LogarAluno checks the form, posts the credentials with the
 * chosen unit's database name, and on success writes them through WriteFile, saves them and the
 * token to PlayerPrefs, and calls LoginController.LoginMade. HttpLogin sends the same request
 * using the saved PlayerPrefs values and then always calls ReadParameters.LoadScene. The nested
 * classes mirror the JSON that JsonUtility reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class LoginAPI : MonoBehaviour
{
    private string route = "https://portal-server.example";
    private Dropdown dropUnits;
    private InputField senha, usu;

    /// <summary>
    /// Unit details in dropdown order without the placeholder, so entry i matches dropdown option
    /// i+1.
    /// </summary>
    [SerializeField] List<UnitsTaken> unitsList = new List<UnitsTaken>();
    
    private LoginController loginControl;

    void Start()
    {
        // If any UI lookup throws, for example because an object is missing from the scene, the
        // exception is swallowed and the unit list is never fetched.
        try
        {
            dropUnits = GameObject.Find("DropUnits").GetComponent<Dropdown>();
            usu = GameObject.Find("InputUsu").GetComponent<InputField>();
            senha = GameObject.Find("InputPassword").GetComponent<InputField>();
            loginControl = GetComponent<LoginController>();
            StartCoroutine(ConsultaUnits());
        }
        catch (Exception) { }
        
    }
    /// <summary>
    /// Converts the dropdown choice into an index into unitsList. Option 0 is the placeholder and
    /// gives -1, while option 3 gives 2.
    /// </summary>
    private int referenceDb()
    {
        return dropUnits.value - 1;
    }
    IEnumerator ConsultaUnits()
    {
        bool worked = false;

        // Keeps trying until a valid list arrives. After a network or HTTP error, or a status
        // other than 200, the dropdown is emptied and the loop waits 5 seconds of unscaled time.
        while (!worked)
        {
            string url = route + "/api/units/ListLogin";

            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    dropUnits.ClearOptions();

                    yield return new WaitForSecondsRealtime(5);
                }
                else
                {
                    string Json = www.downloadHandler.text;

                    Units units = JsonUtility.FromJson<Units>(Json);
                    
                    if(units.status == 200)
                    {
                        dropUnits.ClearOptions();

                        List<string> optionHelp = new List<string>();
                        // The placeholder is added first, which puts each dropdown index one ahead
                        // of its unitsList entry, as referenceDb expects.
                        optionHelp.Add("Select your unity...");

                        dropUnits.AddOptions(optionHelp);

                        for (int i = 0; i < units.response.Length; i++)
                        {
                            List<string> option = new List<string>();
                            option.Add(units.response[i].unityname);

                            dropUnits.AddOptions(option);

                            // Copies every field except description, so description stays null in
                            // unitsList.
                            unitsList.Add(new UnitsTaken());
                            unitsList[i].reference_db = units.response[i].reference_db;
                            unitsList[i].unityname = units.response[i].unityname;
                            unitsList[i].idunits = units.response[i].idunits;
                            unitsList[i].ip_externo = units.response[i].ip_externo;
                            unitsList[i].ip_local = units.response[i].ip_local;
                            unitsList[i].porta_mysql= units.response[i].porta_mysql;
                        }                        
                        // Selecting the placeholder makes referenceDb return -1 until the user
                        // picks a unit.
                        dropUnits.value = 0;
                        worked = true;
                    }
                    else
                    {
                        dropUnits.ClearOptions();
                        
                        yield return new WaitForSecondsRealtime(5);
                    }

                }
            }
        }
    }

    /// <summary>
    /// A coroutine started by LoginController.MakeLogin. It checks the unit, then the password,
    /// then the user number, and shows the first one missing for 3 seconds before clearing the
    /// message. Logado is set to 0 at the start and becomes 1 only after a successful login.
    /// </summary>
    public IEnumerator LogarAluno()
    {
        PlayerPrefs.SetInt("Logado", 0);
        int refdb = referenceDb();

        if (refdb < 0)
        {
            loginControl.ShowError("Select your unity");
            yield return new WaitForSecondsRealtime(3);
            loginControl.HideError();
        }
        else if (string.IsNullOrEmpty(senha.text))
        {
            loginControl.ShowError("Enter your password");
            yield return new WaitForSecondsRealtime(3);
            loginControl.HideError();
        }
        else if(string.IsNullOrEmpty(usu.text))
        {
            loginControl.ShowError("Enter your user number");
            yield return new WaitForSecondsRealtime(3);
            loginControl.HideError();
        }
        else
        {
            WWWForm form = new WWWForm();

            form.AddField("type", 4);
            form.AddField("password", senha.text);
            form.AddField("login", usu.text);
            // The unit's database name is sent with ".dbo." added, so "Main" is sent as
            // "Main.dbo.".
            form.AddField("db", unitsList[refdb].reference_db + ".dbo.");

            string url = route + "/api/users/authUser";

            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                // The request gives up after 2 seconds. A timeout counts as a network error and
                // shows the same not-found message.
                www.timeout = 2;
                www.downloadHandler = new DownloadHandlerBuffer();
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    loginControl.ShowError("User not found, please check information");                    
                    yield return new WaitForSecondsRealtime(3);
                    loginControl.HideError();
                    Debug.Log(www.error);
                }
                else
                {
                    string Json = www.downloadHandler.text;
                    
                    // JsonUtility cannot read nested arrays. Turning doubled brackets into single
                    // ones lets it fill a flat Response array, and every occurrence in the text is
                    // replaced.
                    Json = Json.Replace("[[{", "[{");
                    Json = Json.Replace("}]]", "}]");

                    UserDetails userdet = JsonUtility.FromJson<UserDetails>(Json);
                    if (userdet.status == 200)
                    {
                        string reference = unitsList[refdb].reference_db;
                        string iplocal = unitsList[refdb].ip_local;
                        string idunit = unitsList[refdb].idunits.ToString();
                        // Only the first response entry's user type is used. An empty response
                        // array throws here and ends the coroutine.
                        string usertype = userdet.response[0].idusertype.ToString();
                        
                        WriteFile wr = GetComponent<WriteFile>();

                        wr.CreateFile(usu.text, senha.text, reference, iplocal, idunit, usertype);


                        // Convert.ToInt32 throws when the user number is not a whole number in int
                        // range. That ends the coroutine after the file is written but before
                        // Logado becomes 1.
                        PlayerPrefs.SetInt("IDMat", Convert.ToInt32(usu.text));
                        PlayerPrefs.SetString("Pass", senha.text);
                        PlayerPrefs.SetString("DB", reference);
                        PlayerPrefs.SetString("IPLocal", iplocal);
                        PlayerPrefs.SetInt("IDUnit", unitsList[refdb].idunits);
                        PlayerPrefs.SetString("token", userdet.token);
                        PlayerPrefs.SetInt("Logado", 1);
                        
                        loginControl.LoginMade();
                    }
                    else
                    {
                        // Unlike the other errors, this message is not cleared after 3 seconds and
                        // stays until something calls HideError.
                        loginControl.ShowError("User not found, please check information");
                    }
                }
            }

        }
    }
    public class BypassCertificate : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            return true;
        }
    }
    /// <summary>
    /// A login with no UI that reuses the credentials LogarAluno saved. Because the finally block
    /// runs whether the login succeeds, fails or throws, ReadParameters.LoadScene is always
    /// reached.
    /// </summary>
    public IEnumerator HttpLogin()
    {
        try
        {
            PlayerPrefs.SetInt("Logado", 0);
            // Missing keys read as 0 or an empty string, so a device that never logged in sends
            // login 0 and an empty password.
            string login = PlayerPrefs.GetInt("IDMat").ToString();
            string senha = PlayerPrefs.GetString("Pass");
            string db = PlayerPrefs.GetString("DB");
            string idunit = PlayerPrefs.GetInt("IDUnit").ToString();
            WWWForm form = new WWWForm();

            form.AddField("type", 4);
            form.AddField("password", senha);
            form.AddField("login", login);
            form.AddField("db", db + ".dbo.");

            string uri = route + "/api/users/authUser";

            using (UnityWebRequest www = UnityWebRequest.Post(uri, form))
            {
                www.timeout = 2;
                www.downloadHandler = new DownloadHandlerBuffer();
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {                    
                    Debug.Log(www.error);
                }
                else
                {
                    string Json = www.downloadHandler.text;

                    Json = Json.Replace("[[{", "[{");
                    Json = Json.Replace("}]]", "}]");

                    UserDetails userdet = JsonUtility.FromJson<UserDetails>(Json);
                    if (userdet.status == 200)
                    {
                        // Uses a built-in default when no local IP was saved. Unlike LogarAluno,
                        // this method does not write IPLocal back.
                        string iplocal = PlayerPrefs.GetString("IPLocal", "203.0.113.10");
                        string usertype = userdet.response[0].idusertype.ToString();

                        WriteFile wr = GetComponent<WriteFile>();

                        wr.CreateFile(login, senha, db, iplocal, idunit, usertype);


                        PlayerPrefs.SetInt("IDMat", Convert.ToInt32(login));
                        PlayerPrefs.SetString("Pass", senha);
                        PlayerPrefs.SetString("DB", db);
                        PlayerPrefs.SetInt("IDUnit", Convert.ToInt32(idunit));
                        PlayerPrefs.SetString("token", userdet.token);
                        PlayerPrefs.SetInt("Logado", 1);
                        
                    }
                    else
                    {
                        Debug.Log("User not found, please check information");
                        // Clears the login flag again after the server rejects the saved
                        // credentials.
                        PlayerPrefs.SetInt("Logado", 0);
                    }
                }
            }
        }
        finally
        {
            ReadParameters.LoadScene();
        }
    }
    /// <summary>
    /// The shape of the unit-list reply read by ConsultaUnits, where a status of 200 means the list
    /// is usable.
    /// </summary>
    [Serializable] public class Units
    {
        public int status;
        public ResponseUnit[] response;
    }
    [Serializable] public class ResponseUnit
    {
        public int idunits;
        public string description;
        public string reference_db;
        public string unityname;
        public string ip_externo;
        public string ip_local;
        public string porta_mysql;
    }
    [Serializable] public class UnitsTaken
    {
        public int idunits;
        public string description;
        public string reference_db;
        public string unityname;
        public string ip_externo;
        public string ip_local;
        public string porta_mysql;
    }
    /// <summary>
    /// The login reply, where status 200 means success. The token is saved to PlayerPrefs, and only
    /// the first response row is read.
    /// </summary>
    [Serializable] public class UserDetails
    {
        public int status;
        public string token;
        public Response[] response;
    }
    [Serializable] public class Response
    {
        public int IDMatricula;
        public string Nome;
        public int idusertype;

    }
    [Serializable] public class VerificaAtualizacao
    {
        public int status;
        public ResponseAtualizacao[] response;
    }
    [Serializable] public class ResponseAtualizacao
    {
        public string versionrobot;
    }
}
