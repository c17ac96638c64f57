/*
 * Covers the Config scene and several platform hooks. These include the microphone list and the
 * saved choice, the microphone test, loudness metering, Android settings intents, leaving through
 * Transition, the updater and class-app launchers, and a launch URL at boot. The constructor sets
 * two microphone names before any scene starts. ConfigScene builds the scene in code. Platform
 * effects are read from the host log through Log, the saved choice from micro.txt under DataPath,
 * and the server's robot record through Robot.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : HostTest
{
    public SettingsTests()
    {
        Environment.SetEnvironmentVariable("IXNENO_MICROPHONES", "Mic A,Mic B");
        Host.SetBuildList("Start", "Login", "SampleScene", "Config", "Transition", "FaceConversation");
        Host.RegisterScene("Config", ConfigScene);
        Host.RegisterScene("Transition", TransitionScene);
        Host.RegisterScene("SampleScene", MainMenuScene);
    }

    /// <summary>The Config scene: the button panel, the microphone list and the microphone test panel.</summary>
    static void ConfigScene()
    {
        // The prefab is registered only when it cannot already be loaded, so building the scene
        // again in the same test does not register it twice.
        if (Resources.Load<GameObject>("MicroChoose") == null)
            Host.RegisterPrefab("MicroChoose", g => { g.AddComponent<Image>(); g.AddComponent<MicroOption>(); Make("Name", g, typeof(Text)); });
        var config = Make("Config", null, typeof(ConfigController), typeof(MicroPhoneChoose_Contorl), typeof(OpenWifiLogin)).GetComponent<ConfigController>();
        config.allignBtns = Make("AllignBtns", config.gameObject);
        config.allignMicros = Make("AllignMicros", config.gameObject);
        Make("txtError", config.gameObject, typeof(Text));
        Make("BtnBack", config.allignBtns, typeof(Animator), typeof(ConfigButtons));
        var test = Make("TestMicro", config.gameObject, typeof(Button));
        // The microphone control holds the test button, which is no longer found once no
        // microphone is available.
        config.GetComponent<MicroPhoneChoose_Contorl>().objBtnTest = test;
        var panel = Make("PanelTest", config.gameObject, typeof(CanvasGroup), typeof(AudioSource), typeof(TestMicro));
        Make("txtTest", panel, typeof(Text));
        Make("Slider", panel, typeof(Slider));
    }

    /// <summary>
    /// Reads the server's robot record for this device's id, which holds the saved micro value.
    /// </summary>
    static string Robot() => Post("/api/users/getloginzoerobot", ("robot_id", RobotData.GetAndroidID()));

    [Fact]
    public void MicrophoneListMarksTheSavedOneAndAChoiceIsSavedAndRegistered()
    {
        // The server record starts with micro 0. Reading 1 after the list opens proves the saved
        // file's value was sent to the server.
        Post("/api/users/loginzoerobot", ("robot_id", RobotData.GetAndroidID()), ("idusers", "1001"), ("idunits", "1"), ("idusertype", "4"), ("micro", "0"));
        File.WriteAllText(Path.Combine(DataPath, "micro.txt"), "1");
        Host.Start("Config");
        Host.Frames(1);
        // The microphone panel starts hidden. GameObject.Find returns null, and a null GameObject
        // converts to false.
        Assert.False(GameObject.Find("AllignMicros"));
        Find<ConfigController>("Config").GoToMicros();
        Host.Frames(1);
        var rows = GameObject.Find("AllignMicros").GetComponentsInChildren<MicroOption>();
        Assert.Equal(new[] { "Mic A", "Mic B" }, rows.Select(r => r.GetComponentInChildren<Text>().text));
        // Saved index 1 gives Mic B a non-white text colour and leaves Mic A white.
        Assert.Equal(Color.white, rows[0].GetComponentInChildren<Text>().color);
        Assert.NotEqual(Color.white, rows[1].GetComponentInChildren<Text>().color);
        Assert.Contains("\"micro\":1", Robot());
        // Choosing row 0 writes 0 to the file, turns Mic B white again and sets micro 0 on the
        // server.
        rows[0].ClickOnThis();
        Host.Frames(1);
        Assert.Equal("0", File.ReadAllText(Path.Combine(DataPath, "micro.txt")));
        Assert.Equal(Color.white, rows[1].GetComponentInChildren<Text>().color);
        Assert.Contains("\"micro\":0", Robot());
        Find<ConfigController>("Config").GoBack();
        Assert.True(GameObject.Find("AllignBtns"));
    }

    [Fact]
    public void NegativeSavedMicrophoneFallsBackToTheFirstAndSavesItsIndex()
    {
        // An index of -1 is out of range. Opening the list rewrites it to 0 and marks the first
        // row, and CheckMicro then returns 0.
        File.WriteAllText(Path.Combine(DataPath, "micro.txt"), "-1");
        Host.Start("Config");
        Host.Frames(1);
        Find<ConfigController>("Config").GoToMicros();
        Assert.Equal("0", File.ReadAllText(Path.Combine(DataPath, "micro.txt")));
        Assert.NotEqual(Color.white, GameObject.Find("AllignMicros").GetComponentInChildren<MicroOption>().GetComponentInChildren<Text>().color);
        Assert.Equal(0, new GameObject("Files", typeof(WriteFile)).GetComponent<WriteFile>().CheckMicro());
    }

    [Fact]
    public void NoMicrophoneShowsTheErrorAndHidesTheTestButton()
    {
        // An empty list means no microphones: the error text becomes fully opaque and the test
        // button is no longer found.
        Environment.SetEnvironmentVariable("IXNENO_MICROPHONES", "");
        Host.Start("Config");
        Host.Frames(1);
        Find<ConfigController>("Config").GoToMicros();
        Assert.Equal(1, Find<Text>("txtError").color.a);
        Assert.Null(GameObject.Find("TestMicro"));
    }

    string ToneWav()
    {
        // Makes one second of a sine wave with amplitude 0.5 at 44100 Hz and saves it as tone.wav
        // under DataPath. Its peak near 0.5 is why tests expect samples above 0.4 and loudness
        // above 0.1.
        var tone = AudioClip.Create("tone", 44100, 1, 44100, false);
        tone.SetData(Enumerable.Range(0, 44100).Select(i => 0.5f * (float)Math.Sin(i * 0.1)).ToArray(), 0);
        SavWav.Save("tone", tone);
        return Path.Combine(DataPath, "tone.wav");
    }

    [Fact]
    public void MicrophoneTestRecordsFiveSecondsAndPlaysThemBack()
    {
        Environment.SetEnvironmentVariable("IXNENO_MIC_WAV", ToneWav());
        Host.Start("Config");
        Host.Frames(1);
        Find<ConfigController>("Config").GoToMicros();
        // Starting the test hides the button and shows the prompt. By 5.6 seconds the source holds
        // a five-second clip of the tone and the playback message is shown. About 5 seconds later
        // the panel's alpha is 0 and the button is back.
        Find<TestMicro>("PanelTest").StartTest();
        Host.Frames(1);
        Assert.Null(GameObject.Find("TestMicro"));
        Assert.Equal("Say something near your microphone", Find<Text>("txtTest").text);
        Host.Seconds(5.6f);
        var clip = GameObject.Find("PanelTest").GetComponent<AudioSource>().clip;
        Assert.Equal(5f, clip.length, 3);
        var samples = new float[clip.samples];
        clip.GetData(samples, 0);
        Assert.True(samples.Max() > 0.4f);
        Assert.Equal("If you're hearing what you said, your microphone is working", Find<Text>("txtTest").text);
        Host.Seconds(5.1f);
        Assert.Equal(0, Find<CanvasGroup>("PanelTest").alpha);
        Assert.NotNull(GameObject.Find("TestMicro"));
    }

    [Fact]
    public void LoudnessFollowsTheMicrophoneAndStopsWithoutFocus()
    {
        Environment.SetEnvironmentVariable("IXNENO_MIC_WAV", ToneWav());
        Host.RegisterScene("Meter", () => new GameObject("Meter", typeof(CheckVolumeChanges)));
        Host.Start("Meter");
        Host.Seconds(0.2f);
        Assert.True(CheckVolumeChanges.MicLoudness > 0.1f);
        // Losing focus drops the static loudness to 0 within a frame, and regaining focus restarts
        // metering.
        Host.Broadcast("OnApplicationFocus", false);
        Host.Frames(1);
        Assert.Equal(0, CheckVolumeChanges.MicLoudness);
        Host.Broadcast("OnApplicationFocus", true);
        Host.Seconds(0.2f);
        Assert.True(CheckVolumeChanges.MicLoudness > 0.1f);
    }

    [Fact]
    public void AndroidAndWifiSettingsPagesStartTheirIntents()
    {
        Host.Start("Config");
        Host.Frames(1);
        var log = Log(() =>
        {
            Find<ConfigController>("Config").OpenAndroidSettings("android.settings.SOUND_SETTINGS");
            Host.Seconds(0.9f);
            Find<OpenWifiLogin>("Config").openWifi();
        });
        Assert.Contains("startActivity action=android.settings.SOUND_SETTINGS component= categories=android.intent.category.DEFAULT flags=0x10000000", log);
        Assert.Contains("startActivity action=android.settings.WIFI_SETTINGS", log);
    }

    [Fact]
    public void GoBackLeavesThroughTransitionAndButtonsIgnoreASecondClick()
    {
        Host.Start("Config");
        Host.Frames(1);
        var button = Find<ConfigButtons>("BtnBack");
        // A click blocks the button, and within 0.9 seconds it can be clicked again.
        button.Clicked();
        Assert.False(button.canClick);
        Host.Seconds(0.9f);
        Assert.True(button.canClick);
        var log = Log(() =>
        {
            // Two GoBack calls in a row load Transition only once, and the app ends in
            // SampleScene.
            Find<ConfigController>("Config").GoBack();
            Find<ConfigController>("Config").GoBack();
            Host.Seconds(2);
        });
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Scene loaded: Transition"));
        Assert.DoesNotContain("Config", Host.LoadedScenes);
        Assert.Contains("SampleScene", Host.LoadedScenes);
    }

    [Fact]
    public void CheckForUpdatesStartsTheUpdaterOrShowsTheDialog()
    {
        Host.RegisterScene("Login", LoginScene);
        Host.Start("Login");
        Host.Frames(1);
        var login = Find<LoginController>("Canvas - Login");
        // Without the updater package, the call only logs a message. With the package installed,
        // it starts the updater's activity and moves the task to the background.
        var missing = Log(login.CheckUpdates);
        Assert.Contains("Updater não encontrado. Verifique a instalação.", missing);
        Environment.SetEnvironmentVariable("IXNENO_ANDROID_PACKAGES", "com.privalor.privalorupdater");
        var installed = Log(login.CheckUpdates);
        Assert.Contains("component=com.privalor.privalorupdater/com.privalor.privalorupdater.FullscreenActivity", installed);
        Assert.Contains("task moved to the background", installed);
    }

    [Fact]
    public void LaunchUrlScreenOpensTheConversationAfterStartup()
    {
        // The screen parameter in the launch URL sends boot to FaceConversation instead of the
        // menu, and the Cena pref is left empty.
        Environment.SetEnvironmentVariable("IXNENO_LAUNCH_URL", "ixneno://open?x=1&screen=conversation");
        SetLoggedIn();
        WriteLoginFile();
        Host.RegisterScene("Start", BootScene);
        Host.Start("Start");
        Host.Seconds(2);
        Assert.Contains("FaceConversation", Host.LoadedScenes);
        Assert.DoesNotContain("SampleScene", Host.LoadedScenes);
        Assert.Equal("", PlayerPrefs.GetString("Cena"));
    }

    [Fact]
    public void OpenClassStartsTheClassAppOrLogsTheError()
    {
        Host.Start("SampleScene");
        Host.Frames(2);
        // Without the class app installed, the call logs an error. With it installed, the log
        // names the package and the Unity player activity it opens.
        var missing = Log(() => { Find<OpenAp>("Controller").OpenClass(); Host.Seconds(1); });
        Assert.Contains("Erro ao abrir app", missing);
        Environment.SetEnvironmentVariable("IXNENO_ANDROID_PACKAGES", "com.privalor.AppClass");
        var installed = Log(() => { Find<OpenAp>("Controller").OpenClass(); Host.Seconds(1); });
        Assert.Contains("Abrindo app: com.privalor.AppClass/com.unity3d.player.UnityPlayerActivity", installed);
    }
}
