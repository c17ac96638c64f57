using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine host, an empty persistent data folder and the
/// backend stand-in server as the target of every request for another host.</summary>
public abstract class HostTest : IDisposable
{
    protected static readonly Backend.StandInServer Server = Backend.StandInServer.Start();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "ixneno-tests", Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("IXNENO_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", Server.Url);
        Environment.SetEnvironmentVariable("IXNENO_ANDROID_ID", "robot-" + Guid.NewGuid().ToString("N"));
        Host.Reset();
    }

    /// <summary>Also clears every IXNENO_ setting a test made.</summary>
    public void Dispose()
    {
        foreach (var key in Environment.GetEnvironmentVariables().Keys.Cast<string>().Where(k => k.StartsWith("IXNENO_")))
            Environment.SetEnvironmentVariable(key, null);
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>Makes a scene object, under a parent when one is given.</summary>
    protected static GameObject Make(string name, GameObject parent = null, params Type[] types)
    {
        var g = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Post(string path, params (string, string)[] form)
    {
        using var client = new HttpClient();
        var content = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
        return client.PostAsync(Server.Url + path, content).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Logs in at the server as the app does and returns the token it issued.</summary>
    protected static string ServerToken(string login, string password, string db = "escola_centro") =>
        System.Text.Json.JsonDocument.Parse(Post("/api/users/authUser", ("type", "4"), ("login", login), ("password", password), ("db", db + ".dbo.")))
            .RootElement.GetProperty("token").GetString();

    /// <summary>The shop profile the server keeps for a user of a unit.</summary>
    protected static string Profile(string token, string user, string unit)
    {
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Add("token", token);
        return client.GetStringAsync($"{Server.Url}/api/customize/getInfo/{user}/{unit}").Result;
    }

    protected void WriteLoginFile(string login = "1001", string password = "senha123") =>
        File.WriteAllText(Path.Combine(DataPath, "login.txt"), $"escola_centro.dbo.;{login};{password};escola.example;1;4");

    protected static void SetLoggedIn(int login = 1001, string password = "senha123")
    {
        PlayerPrefs.SetInt("Logado", 1);
        PlayerPrefs.SetInt("IDMat", login);
        PlayerPrefs.SetString("Pass", password);
        PlayerPrefs.SetString("DB", "escola_centro");
        PlayerPrefs.SetInt("IDUnit", 1);
    }

    /// <summary>The Login scene: the login canvas with its controller, the form and the error text.</summary>
    protected static void LoginScene()
    {
        new GameObject("Main Camera", typeof(Camera));
        var canvas = Make("Canvas - Login", null, typeof(Animator), typeof(LoginAPI), typeof(LoginController), typeof(WriteFile));
        var login = Make("Login", canvas);
        Make("DropUnits", login, typeof(Dropdown));
        Make("InputUsu", login, typeof(InputField));
        var password = Make("InputPassword", login, typeof(InputField));
        Make("ShowPsw", password, typeof(Button), typeof(Animator), typeof(ShowPswBtn));
        Make("ErrorCase", login, typeof(Text));
        Make("BtnLogin", login, typeof(Button)).GetComponent<Button>().onClick.AddListener(canvas.GetComponent<LoginController>().MakeLogin);
    }

    /// <summary>The boot scene (scene 0): one object with the startup router.</summary>
    protected static void BootScene() =>
        new GameObject("Boot", typeof(ReadParameters), typeof(LoginAPI), typeof(WriteFile));

    /// <summary>The main menu (SampleScene): the controller, the canvases and the status bar, and the
    /// MainMenu Camera prefab that OpenAp makes once.</summary>
    protected static void MainMenuScene()
    {
        if (Resources.Load<GameObject>("MainMenu Camera") == null)
            Host.RegisterPrefab("MainMenu Camera", g => { g.AddComponent<Camera>(); g.AddComponent<Animator>(); });
        var canvas = Make("Canvas", null, typeof(Animator), typeof(SupportAnimeCall));
        Make("Canvas - Background", null, typeof(Canvas), typeof(Animator));
        var all = Make("All", canvas, typeof(Image), typeof(Mask));
        canvas.GetComponent<SupportAnimeCall>().trBackground = all.transform;
        var background = Make("Background", all);
        foreach (var n in new[] { "Black", "Stars1", "Stars4" }) Make(n, background);
        foreach (var n in new[] { "LogOutScreen", "TakePic", "MakeSound", "LogOut", "Wifi (1)", "Button OpenApp", "EffectSleep" }) Make(n, canvas);
        Make("Face", Make("IxnenoSleep", canvas, typeof(Image), typeof(IxnenoSleep)), typeof(Animator));
        Make("Status", canvas, typeof(Text));
        Make("Hour", canvas, typeof(Text));
        Make("WifiLogo", canvas, typeof(Image));
        Make("Sound", canvas, typeof(Image));
        Make("ImgFullB", Make("MaskB", canvas));
        Make("ImgEmptyB", Make("MaskB2", canvas));
        var ap = Make("Controller", null, typeof(OpenAp), typeof(WriteFile)).GetComponent<OpenAp>();
        ap.imgBattery = Make("ImgBattery", canvas, typeof(Image)).GetComponent<Image>();
        ap.imgFullBattery = Make("ImgFullBattery", canvas, typeof(Image)).GetComponent<Image>();
        ap.imgLowBattery = Make("ImgLowBattery", canvas, typeof(Image)).GetComponent<Image>();
    }

    /// <summary>The LogOut scene: the log-out script and its loading text.</summary>
    protected static void LogOutScene()
    {
        Make("LogOut", null, typeof(LogOutScript), typeof(WriteFile));
        Make("Loading", null, typeof(Text));
    }

    /// <summary>The Transition scene: its canvas with the transition controller.</summary>
    protected static void TransitionScene() => Make("Canvas - Transition", null, typeof(Transition_Controller), typeof(Animator));

    /// <summary>Runs an action and returns what the engine logged meanwhile.</summary>
    protected static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }
}
