/*
 * Drives the Login scene through the host. Each test starts the scene and lets a couple of frames
 * pass so the unit list can load. It then fills the form or changes the backend environment
 * variable. Finally it asserts on UI text, PlayerPrefs, the login file under DataPath, the loaded
 * scenes and the robot record kept by the test server. The constructor fixes the build order and
 * registers the scene builder, so every test begins from the same scene list.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : HostTest
{
    public LoginTests()
    {
        // The build list gives each scene name its index, and it must include SampleScene because
        // a successful login loads it.
        Host.SetBuildList("Start", "Login", "SampleScene");
        Host.RegisterScene("Login", LoginScene);
    }

    void Fill(int unit, string user, string password)
    {
        // Index 0 is the prompt entry, so passing 0 exercises the no-unit error, and index 1 is
        // the first school.
        Find<Dropdown>("DropUnits").value = unit;
        Find<InputField>("InputUsu").text = user;
        Find<InputField>("InputPassword").text = password;
        Find<Button>("BtnLogin").Click();
        // Two frames pass so the result of the click is already visible when Fill returns, because
        // callers assert right after it.
        Host.Frames(2);
    }

    [Fact]
    public void SuccessfulLoginWritesTheFileRegistersTheRobotAndOpensTheMenu()
    {
        Host.Start("Login");
        Host.Frames(2);
        // The first option is a prompt and the other two come from the server, which is why unit
        // index 1 selects the first school.
        Assert.Equal(new[] { "Select your unity...", "Escola Centro", "Escola Norte" }, Find<Dropdown>("DropUnits").options.Select(o => o.text));
        Fill(1, "1001", "senha123");
        // The login file is one line of six semicolon-separated fields, and the third one is left
        // empty.
        Assert.Equal("escola_centro.dbo.;1001;;escola.example;1;4", File.ReadAllText(Path.Combine(DataPath, "login.txt")));
        Assert.Equal(1, PlayerPrefs.GetInt("Logado"));
        Assert.Equal(1001, PlayerPrefs.GetInt("IDMat"));
        Assert.Contains("SampleScene", Host.LoadedScenes);
        // The login scene's own objects, its camera included, are gone after the switch, so only
        // the menu's camera is left.
        Assert.Null(GameObject.Find("Login"));
        Assert.Null(GameObject.Find("Main Camera"));
        Assert.True(Find<Animator>("Canvas - Login").IsTriggered("login"));
        // The robot record on the server, looked up by this device's id, now holds the chosen unit
        // id 1.
        Assert.Contains("\"idunits\":1", Post("/api/users/getloginzoerobot", ("robot_id", RobotData.GetAndroidID())));
    }

    [Fact]
    public void EachMissingOrWrongFieldShowsItsMessageForThreeSeconds()
    {
        Host.Start("Login");
        Host.Frames(2);
        var error = Find<Text>("ErrorCase");
        // Each case leaves exactly one field missing or wrong, and the same scene is reused for
        // all of them. The three-second wait also proves the message clears before the next
        // attempt sets its own.
        foreach (var (unit, user, password, message) in new[]
        {
            (0, "1001", "senha123", "Select your unity"),
            (1, "1001", "", "Enter your password"),
            (1, "", "senha123", "Enter your user number"),
            (1, "1001", "wrong", "User not found, please check information"),
        })
        {
            Fill(unit, user, password);
            Assert.Equal(message, error.text);
            Host.Seconds(3);
            Assert.Equal("", error.text);
        }
        // None of the failed attempts logged in or left the Login scene.
        Assert.Equal(0, PlayerPrefs.GetInt("Logado"));
        Assert.Equal("Login", Host.ActiveScene);
    }

    [Fact]
    public void UnitsRetryEveryFiveSecondsWhileTheServerIsDown()
    {
        // With no backend set, the first unit request fails and the dropdown stays empty.
        // Restoring the variable before 5.1 seconds lets the retry at five seconds load the three
        // options.
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", null);
        Host.Start("Login");
        Host.Frames(2);
        var drop = Find<Dropdown>("DropUnits");
        Assert.Empty(drop.options);
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", Server.Url);
        Host.Seconds(5.1f);
        Assert.Equal(3, drop.options.Count);
    }

    [Fact]
    public void UnitsRetryAfterAnHttpErrorWithAPageForABody()
    {
        using var down = new System.Net.HttpListener();
        down.Prefixes.Add("http://127.0.0.1:18999/");
        down.Start();
        // The listener answers only its first request, with status 503 and a one-byte body of '<',
        // so the client gets an HTTP error whose body is not JSON. The backend is pointed at the
        // real server before the retry.
        down.GetContextAsync().ContinueWith(t => { t.Result.Response.StatusCode = 503; t.Result.Response.Close(new byte[] { (byte)'<' }, false); });
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", "http://127.0.0.1:18999");
        Host.Start("Login");
        Host.Frames(2);
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", Server.Url);
        Host.Seconds(5.1f);
        Assert.Equal(3, Find<Dropdown>("DropUnits").options.Count);
    }

    [Fact]
    public void ShowPasswordButtonTogglesThePasswordField()
    {
        Host.Start("Login");
        Host.Frames(1);
        var field = Find<InputField>("InputPassword");
        // Each click flips the field: the first click makes it Password and the second makes it
        // Standard again.
        Find<Button>("ShowPsw").Click();
        Assert.Equal(InputField.ContentType.Password, field.contentType);
        Find<Button>("ShowPsw").Click();
        Assert.Equal(InputField.ContentType.Standard, field.contentType);
    }
}
