/*
 * Drives the main menu scene. It keeps one persistent menu camera, points the background canvas at
 * it, and runs coroutines that update the wifi icon, clock and battery gauge. Start finds the UI
 * objects. secondAwake then hides the sleep image, applies the student layout when aluno is set,
 * opens the menu animator and starts the status loops. Each scene change loads the additive
 * Transition scene, gives it a target scene name and unloads SampleScene 0.6 s later. Logout
 * clears the Logado preference, animates, loads LogOut and destroys the persistent camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenAp : MonoBehaviour
{
    /// <summary>
    /// True only when this instance's Awake created the menu camera; cleared again once logout has
    /// destroyed it.
    /// </summary>
    public static bool cameraDontDestroy;

    Text txt;
    Animator controlAnimator;
    Image ImgWifi;
    Sprite sprWithWifi, sprNoWifi;

    Text hour; //HORA

    RectTransform mask1, mask1child, mask2, mask2child; //BATERIA
    public GameObject logInOut; //LOG OUT
    public static float volumeSystem; //VOLUME
    bool changed = false;

    Sprite spriteNoSong, spriteWithSong;
    Image ImageSong;

    /// <summary>
    /// Selects the student layout and skips the login file check in secondAwake.
    /// </summary>
    public bool aluno = false;

    public Color afterColor;

    Vector2 mousedown, mouseUp;

    public Sprite batEmptycharg, batEmptyNot, batFullCharg, batFullNot;

    public Image imgFullBattery, imgLowBattery, imgBattery;

    public Color corBaixaBateria;

    string sceneLoading;

    /// <summary>
    /// Public static flag; nothing in this class reads or sets it.
    /// </summary>
    public static bool faceOpened = false;

    public GameObject particles;

    private void Awake()
    {
        // The camera survives scene loads, so a later visit to this scene finds it and does not
        // create a second one.
        if (!GameObject.Find("MainMenu Camera"))
        {
            GameObject camera = Instantiate(Resources.Load<GameObject>("MainMenu Camera"));
            camera.name = "MainMenu Camera";
            DontDestroyOnLoad(camera);

            cameraDontDestroy = true;
        }
        else
        {
            cameraDontDestroy = false;
        }

        StartCoroutine(AdjustMenu());

        // With the student preference set or no login canvas in the scene, the login intro is
        // skipped. EndAnimeLoad moves the background into place, and the intro layers Black,
        // Stars1 and Stars4 are removed.
        if (PlayerPrefs.GetInt("aluno") == 1 || GameObject.Find("Canvas - Login") == null)
        {
            GameObject.Find("Canvas").GetComponent<SupportAnimeCall>().EndAnimeLoad();

            Transform trbg = GameObject.Find("Canvas - Background").transform.Find("All").Find("Background");

            Destroy(trbg.Find("Black").gameObject);
            Destroy(trbg.Find("Stars1").gameObject);
            Destroy(trbg.Find("Stars4").gameObject);
        }
    }

    /// <summary>
    /// Renders the background canvas through the persistent camera, then waits frame by frame until
    /// the canvas has children before stretching its All child over it.
    /// </summary>
    IEnumerator AdjustMenu()
    {
        Canvas canvasMenu = GameObject.Find("Canvas - Background").GetComponent<Canvas>();

        canvasMenu.renderMode = RenderMode.ScreenSpaceCamera;
        canvasMenu.worldCamera = GameObject.Find("MainMenu Camera").GetComponent<Camera>();

        while (canvasMenu.transform.childCount == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        RectTransform rectAll = canvasMenu.transform.Find("All").GetComponent<RectTransform>();

        rectAll.localScale = Vector3.one;

        rectAll.anchorMax = new Vector2(1f, 1f);
        rectAll.anchorMin = new Vector2(0f, 0f);
        rectAll.anchoredPosition = new Vector2(1f, 1f);
    }

    void Start()
    {
        // Hands screen dimming back to the device setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        controlAnimator = GameObject.Find("Canvas").GetComponent<Animator>();
        txt = GameObject.Find("Status").GetComponent<Text>();

        logInOut = GameObject.Find("LogOutScreen");

        // Started from Start so the lookups above are done before secondAwake uses controlAnimator
        // and logInOut.
        StartCoroutine(secondAwake());
    }

    void DontMakeOpening()
    {
        controlAnimator.SetTrigger("DontMakeOp");

        Destroy(GameObject.Find("FirstBackGround"));

        var backTransl = GameObject.Find("All").GetComponent<Mask>();

        backTransl.enabled = false;
    }

    /// <summary>
    /// Locks the InputUsu field, then repeatedly runs TakePhoto.takePhoto to completion, pausing
    /// half a second after each attempt whose response is false; the loop only ends when the
    /// coroutine is stopped.
    /// </summary>
    IEnumerator checkFace()
    {

        InputField inputMat = GameObject.Find("InputUsu").GetComponent<InputField>();

        inputMat.interactable = false;

        TakePhoto takePhoto = GameObject.Find("PicTake").GetComponent<TakePhoto>();
        while (true)
        {
            yield return StartCoroutine(takePhoto.takePhoto());
            yield return new WaitForEndOfFrame();
            if (takePhoto.response)
            {
            }
            else
            {
                yield return new WaitForSeconds(.5f);
            }
        }
    }

    IEnumerator secondAwake()
    {
        GameObject all = GameObject.Find("All");

        WriteFile writeFile = GetComponent<WriteFile>();
        if (!aluno)
        {
            writeFile.checkFile();
        }

        // The sleeping image is hidden at startup if the scene has one.
        GameObject zoesleep = GameObject.Find("IxnenoSleep");
        if (zoesleep != null)
        {
            zoesleep.SetActive(false);
        }

        if (aluno)
        {
            differencesForStudentRobot();
        }

        logInOut.SetActive(false);

        controlAnimator.SetBool("Open", true);

        ImgWifi = GameObject.Find("WifiLogo").GetComponent<Image>();

        sprWithWifi = Resources.Load<Sprite>("Sprites/WithWifi");
        sprNoWifi = Resources.Load<Sprite>("Sprites/NoWifi");

        StartCoroutine(CheckInternetConnection());

        // Each status loop starts a frame after the previous one, spreading their lookups across
        // frames.
        yield return new WaitForEndOfFrame();

        StartCoroutine(checkHour());

        yield return new WaitForEndOfFrame();

        StartCoroutine(checkBattery());
        StartCoroutine(checkCharging());

        yield return new WaitForEndOfFrame();

        spriteNoSong = Resources.Load<Sprite>("Sprites/SemSom");
        spriteWithSong = Resources.Load<Sprite>("Sprites/Som");

        ImageSong = GameObject.Find("Sound").GetComponent<Image>();

        Destroy(GameObject.Find("TakePic"));

        // A stored scene request is used once: the preference is cleared first, and only
        // "conversation" triggers a change.
        string cena = PlayerPrefs.GetString("Cena");

        if (!string.IsNullOrEmpty(cena))
        {
            PlayerPrefs.SetString("Cena", "");

            if (cena == "conversation")
            {
                ChangeToConversation();
            }
        }
    }

    /// <summary>
    /// Student layout: zeroes animator layer 4, hides the sound and log-out buttons, renames and
    /// moves three objects, and clones the renamed settings label as a "Conversation" label at the
    /// opposite x.
    /// </summary>
    void differencesForStudentRobot()
    {
        controlAnimator.SetLayerWeight(4, 0);

        string[] objs = { "MakeSound", "LogOut" };

        foreach (string obj in objs)
        {
            // GameObject.Find returns null for missing or inactive objects, so both names must
            // exist and be active here.
            var result = GameObject.Find(obj);
            result.SetActive(false);
        }

        ChangePositionNNameObj("Wifi (1)", "SettingsAluno", new Vector2(-165, 0));
        ChangePositionNNameObj("Button OpenApp", "EnterCv", new Vector2(165, 0));
        ChangePositionNNameObj("Status", "settingsText", new Vector2(-165, -135));

        var settingsText = GameObject.Find("settingsText");
        var newText = Instantiate(settingsText, settingsText.transform.parent);

        ChangePositionNNameObj(newText.name, "cvText", new Vector2(165, -135));
        newText.GetComponent<Text>().text = "Conversation";
    }

    /// <summary>
    /// Renames first and rebinds right away, so the Animator resolves its bound objects again under
    /// the new name before position and scale are set.
    /// </summary>
    void ChangePositionNNameObj(string objName, string newname, Vector2 pos)
    {
        var target = GameObject.Find(objName);
        target.name = newname;
        controlAnimator.Rebind();
        target.transform.localPosition = pos;
        target.transform.localScale = new Vector2(1, 1);
    }

    /// <summary>
    /// Places a new UpdateScreen under Canvas at unit scale with zero position and offsets, so it
    /// lines up exactly with its anchors.
    /// </summary>
    public void ShowUpdateScreen()
    {
        GameObject updateScreen = Instantiate(Resources.Load<GameObject>("UpdateScreen/UpdateScreen"));

        updateScreen.transform.parent = GameObject.Find("Canvas").transform;

        updateScreen.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform rect = updateScreen.GetComponent<RectTransform>();

        rect.anchoredPosition = new Vector2(0f, 0f);
        rect.offsetMax = new Vector2(0f, 0f);
        rect.offsetMin = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Runs once, not in a loop: without a connection it shows the no-wifi icon and holds the
    /// NoWifi animator flag for five seconds.
    /// </summary>
    IEnumerator CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ImgWifi.sprite = sprNoWifi;
            controlAnimator.SetBool("NoWifi", true);

            yield return new WaitForSecondsRealtime(5);

            controlAnimator.SetBool("NoWifi", false);
        }
        else
        {
            ImgWifi.sprite = sprWithWifi;
        }
    }

    IEnumerator checkHour()
    {
        hour = GameObject.Find("Hour").GetComponent<Text>();
        while (true)
        {
            // Refreshed every 60 s of real time, so the shown minute can lag by up to a minute.
            hour.text = System.DateTime.Now.ToShortTimeString();

            yield return new WaitForSecondsRealtime(60f);
        }
    }

    IEnumerator checkCharging()
    {
        // Starting at true makes the first non-charging pass assign the not-charging sprites.
        // After that, sprites change only when the charging state flips. If the device is charging
        // on the first pass, the inspector sprites stay as set.
        bool showsCharging = true;
        while (true)
        {
            if (SystemInfo.batteryStatus == BatteryStatus.Charging)
            {
                if (!showsCharging)
                {
                    imgFullBattery.sprite = batFullCharg;
                    imgLowBattery.sprite = batEmptycharg;
                    showsCharging = true;
                }
            }
            else if (showsCharging)
            {
                imgFullBattery.sprite = batFullNot;
                imgLowBattery.sprite = batEmptyNot;
                showsCharging = false;
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    IEnumerator checkBattery()
    {

        while (true)
        {
            // Maps the battery level to a gauge offset from 0 (full) to 25 (empty). For example,
            // 0.6 becomes 60, then 15, then -10, then 10. Unity reports -1 when the level is
            // unknown, which gives 50 and also the low-battery colour.
            float bat = SystemInfo.batteryLevel;
            bat *= 100f;
            bat /= 4;
            bat -= 25;
            bat = -bat;

            // Looked up again on every pass rather than cached.
            mask1 = GameObject.Find("MaskB").GetComponent<RectTransform>();
            mask1child = GameObject.Find("ImgFullB").GetComponent<RectTransform>();

            mask2 = GameObject.Find("MaskB2").GetComponent<RectTransform>();
            mask2child = GameObject.Find("ImgEmptyB").GetComponent<RectTransform>();

            // Each mask moves one way and its child image by the opposite amount, and mask2 uses
            // 25 minus the offset; an offset of 10 moves mask1 down 10 and mask2 up 15.
            mask1.anchoredPosition = new Vector2(0, -bat);
            mask1child.anchoredPosition = new Vector2(0, bat);

            float newbat = 25 - bat;

            mask2.anchoredPosition = new Vector2(0, newbat);
            mask2child.anchoredPosition = new Vector2(0, -newbat);

            // Below 15 % every battery image takes corBaixaBateria; otherwise all return to white.
            if (SystemInfo.batteryLevel < 0.15f)
            {
                imgBattery.color = corBaixaBateria;
                imgLowBattery.color = corBaixaBateria;
                imgFullBattery.color = corBaixaBateria;
            }
            else
            {
                imgBattery.color = Color.white;
                imgFullBattery.color = Color.white;
                imgLowBattery.color = Color.white;
            }

            // The gauge refreshes every two minutes of real time.
            yield return new WaitForSecondsRealtime(120f);
        }
    }

    /// <summary>
    /// Called by IxnenoSleep once its wake frames finish: sets the IxnenoFace animator flag and
    /// hides the IxnenoSleep object two seconds later.
    /// </summary>
    public void WakeUpIxneno()
    {
        SetAnimeBool("IxnenoFace");
        StartCoroutine(waitToDestroyIxneno());
    }

    IEnumerator waitToDestroyIxneno()
    {
        yield return new WaitForSecondsRealtime(2);
        GameObject.Find("IxnenoSleep").SetActive(false);
    }

    public void OpenSettings()
    {
        ChangeToSettingsScene();
    }

    public void OpenGamification()
    {
        ChangeToGamification();
    }

    public void GoToEdit()
    {
        ChangeToEditScene();
    }

    /// <summary>
    /// Loads Transition additively; once it has loaded, its controller is told to load EditIxneno
    /// and SampleScene is unloaded 0.6 s later. The settings, gamification and conversation changes
    /// follow the same steps with other scene names.
    /// </summary>
    void ChangeToEditScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);

        asyncLoad.completed += (asyncOperation) =>
        {
            GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("EditIxneno");
            StartCoroutine(WaitToDeactivateScene());
        };
    }

    void ChangeToSettingsScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);

        asyncLoad.completed += (asyncOperation) =>
        {
            GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("Config");
            StartCoroutine(WaitToDeactivateScene());
        };
    }

    void ChangeToGamification()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);

        asyncLoad.completed += (asyncOperation) =>
        {
            GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("Gaming");
            StartCoroutine(WaitToDeactivateScene());
        };
    }

    /// <summary>
    /// The 0.6 s real-time wait gives the transition time to start before SampleScene is removed.
    /// </summary>
    IEnumerator WaitToDeactivateScene()
    {
        yield return new WaitForSecondsRealtime(.6f);
        SceneManager.UnloadSceneAsync("SampleScene", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
    }

    public void OpenClass()
    {
        StartCoroutine(openAppwait("com.privalor.AppClass"));
    }

    /// <summary>
    /// Saves the slider value in the static volumeSystem and shows the muted icon only at exactly
    /// 0.
    /// </summary>
    public void VolumeChange(Slider volumeset)
    {
        volumeSystem = volumeset.value;

        if (volumeSystem == 0)
        {
            ImageSong.sprite = spriteNoSong;
        }
        else
        {
            ImageSong.sprite = spriteWithSong;
        }
    }

    public void SetAnimeBool(string name)
    {
        controlAnimator.SetBool(name, true);
    }

    public void SetAnimeBoolFalse(string name)
    {
        controlAnimator.SetBool(name, false);

    }

    /// <summary>
    /// Flips the named animator bool from its current value.
    /// </summary>
    public void SetAnimeBoolInverse(string name)
    {
        var thisBool = controlAnimator.GetBool(name);

        controlAnimator.SetBool(name, !thisBool);
    }

    public void openApp()
    {
        ChangeToConversation();
    }

    public void ChangeToConversation()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);

        asyncLoad.completed += (asyncOperation) =>
        {
            GameObject.Find("Canvas - Transition").GetComponent<Transition_Controller>().StartLoadingScene("FaceConversation");
            StartCoroutine(WaitToDeactivateScene());
        };
    }

    /// <summary>
    /// After 0.75 s of real time, builds an explicit Android intent for the package's
    /// UnityPlayerActivity with FLAG_ACTIVITY_NEW_TASK and starts it from the current Unity
    /// activity. A Java exception inside the try is logged, not rethrown.
    /// </summary>
    IEnumerator openAppwait(string bundleId)
    {
        yield return new WaitForSecondsRealtime(.75f);

        bool fail = false;
        string activityName = "com.unity3d.player.UnityPlayerActivity";
        
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        try
        {
            // Criar intenção explícita para abrir o componente específico
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            
            // Definir o componente (pacote + activity)
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject componentName = new AndroidJavaObject("android.content.ComponentName", bundleId, activityName);
            // setComponent returns the Intent itself, hence the typed Call.
            intent.Call<AndroidJavaObject>("setComponent", componentName);
            
            // Adicionar flags para iniciar nova task
            intent.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));
            
            // Iniciar a activity
            ca.Call("startActivity", intent);
            
            Debug.Log("Abrindo app: " + bundleId + "/" + activityName);
        }
        catch (Exception e)
        {
            Debug.LogError("Erro ao abrir app: " + e.Message);
            fail = true;
        }

        // The wrappers for the UnityPlayer class and current activity are released after either
        // outcome.
        up.Dispose();
        ca.Dispose();
    }
    
    /// <summary>
    /// Alternative launch path: asks the package manager for the package's launch intent and starts
    /// it unless that lookup threw.
    /// </summary>
    IEnumerator openAppwait2(string bundleId)
    {
        yield return new WaitForSecondsRealtime(.75f);

        bool fail = false;

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;

        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
        }
        catch
        {
            fail = true;
        }

        if (!fail)
        {
            ca.Call("startActivity", launchIntent);
        }

        up.Dispose();
        ca.Dispose();
        packageManager.Dispose();
        launchIntent.Dispose();
    }

    public void CloseAplication()
    {
        Application.Quit();
    }

    public void ShowScreenLogOut()
    {
        logInOut.SetActive(true);
    }

    public void HideScreenLogOut()
    {
        logInOut.SetActive(false);
    }

    /// <summary>
    /// Turns the All object's image and mask back on, clears the Logado preference, plays the
    /// logOut animation and starts the delayed scene change.
    /// </summary>
    public void LogOutSession()
    {
        GameObject all = GameObject.Find("All");

        Image back = all.GetComponent<Image>();
        Mask mask = all.GetComponent<Mask>();

        back.enabled = true;
        mask.enabled = true;

        PlayerPrefs.SetInt("Logado", 0);
        SetAnimeBool("logOut");
        StartCoroutine(LogOutSessionCoroutine());
    }

    IEnumerator LogOutSessionCoroutine()
    {
        yield return new WaitForSecondsRealtime(2.5f);

        // Found before the single-mode load replaces the open scenes, and destroyed only after
        // LogOut has loaded.
        GameObject thisCamera = GameObject.Find("MainMenu Camera");
        AsyncOperation loadScene = SceneManager.LoadSceneAsync("LogOut");
        loadScene.completed += (asyncOperation) =>
        {
            Destroy(thisCamera);
            cameraDontDestroy = false;
        };
    }
    /// <summary>
    /// Runs on both pause and resume; if login.txt is missing at that point the session is logged
    /// out.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        WriteFile wf = GetComponent<WriteFile>();
        if (!wf.checkFile())
        {
            LogOutSession();
        }
    }
}
