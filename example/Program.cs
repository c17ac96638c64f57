// The start: does the host's part for the app's first scene. It builds the boot object (scene 0) with
// ReadParameters, LoginAPI and WriteFile, the Login screen's named objects, and the build list, then
// runs the player loop. With "--login USER PASSWORD UNIT" it fills the Login form and presses the
// button as a user would, which leaves a saved login for the next run.
using UnityEngine;
using UnityEngine.UI;

if (Environment.GetEnvironmentVariable("IXNENO_BACKEND") == null)
{
    Environment.SetEnvironmentVariable("IXNENO_BACKEND", "http://127.0.0.1:1337");
    try { using var probe = new HttpClient(); probe.GetAsync("http://127.0.0.1:1337/api/units/ListLogin").Wait(); }
    catch (AggregateException) { Backend.StandInServer.Start(); }
}

Host.SetBuildList("Start", "SampleScene", "Login", "Config", "EditIxneno", "FaceConversation", "Transition", "LogOut", "Flappy", "Gaming", "Virus");
Host.RegisterScene("Start", () => new GameObject("Boot", typeof(ReadParameters), typeof(LoginAPI), typeof(WriteFile)));
Host.RegisterScene("Login", () =>
{
    var canvas = new GameObject("Canvas - Login", typeof(Animator), typeof(LoginAPI), typeof(LoginController), typeof(WriteFile));
    foreach (var (name, type) in new[] { ("DropUnits", typeof(Dropdown)), ("InputUsu", typeof(InputField)), ("InputPassword", typeof(InputField)), ("ErrorCase", typeof(Text)) })
        new GameObject(name, typeof(RectTransform), type).transform.SetParent(canvas.transform);
});

Host.Start("Start");
Host.Seconds(3);
if (args.Length == 4 && args[0] == "--login" && Host.ActiveScene == "Login")
{
    GameObject.Find("DropUnits").GetComponent<Dropdown>().value = int.Parse(args[3]);
    GameObject.Find("InputUsu").GetComponent<InputField>().text = args[1];
    GameObject.Find("InputPassword").GetComponent<InputField>().text = args[2];
    GameObject.Find("Canvas - Login").GetComponent<LoginController>().MakeLogin();
    Host.Seconds(3);
    Debug.Log("Login message: " + GameObject.Find("ErrorCase")?.GetComponent<Text>().text);
}
Debug.Log("Scenes loaded: " + string.Join(", ", Host.LoadedScenes));
var units = GameObject.Find("DropUnits")?.GetComponent<Dropdown>();
if (units != null) Debug.Log("Units: " + string.Join(" | ", units.options.Select(o => o.text)));
Debug.Log("Logado: " + PlayerPrefs.GetInt("Logado"));
