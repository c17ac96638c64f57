/*
 * Checks logging out from the main menu after the constructor logs in, writes login.txt and runs
 * SampleScene for three frames. A direct log-out clears Logado, passes through the LogOut scene
 * and ends on Login with the login file deleted. A pause event logs out only once the login file
 * is missing.
 */
using UnityEngine;
using Xunit;

public class LogOutTests : HostTest
{
    public LogOutTests()
    {
        Host.SetBuildList("Start", "Login", "SampleScene", "LogOut");
        Host.RegisterScene("SampleScene", MainMenuScene);
        Host.RegisterScene("LogOut", LogOutScene);
        Host.RegisterScene("Login", LoginScene);
        SetLoggedIn();
        WriteLoginFile();
        Host.Start("SampleScene");
        Host.Frames(3);
    }

    string LoginFile => Path.Combine(DataPath, "login.txt");

    [Fact]
    public void LogOutDeletesTheLoginFileAndReturnsToLogin()
    {
        Find<OpenAp>("Controller").LogOutSession();
        Assert.Equal(0, PlayerPrefs.GetInt("Logado"));
        // After 2.6 s the LogOut scene is active and the menu camera is gone; 3 s later Login has
        // replaced it.
        Host.Seconds(2.6f);
        Assert.Equal("LogOut", Host.ActiveScene);
        Assert.Null(GameObject.Find("MainMenu Camera"));
        Assert.False(File.Exists(LoginFile));
        Assert.StartsWith("Loading", Find<UnityEngine.UI.Text>("Loading").text);
        Host.Seconds(3);
        Assert.Equal("Login", Host.ActiveScene);
        Assert.DoesNotContain("LogOut", Host.LoadedScenes);
    }

    [Fact]
    public void PauseLogsOutOnlyWhenTheLoginFileIsGone()
    {
        Host.Broadcast("OnApplicationPause", true);
        Host.Seconds(3);
        Assert.Equal("SampleScene", Host.ActiveScene);
        File.Delete(LoginFile);
        Host.Broadcast("OnApplicationPause", true);
        Host.Seconds(6);
        Assert.Equal("Login", Host.ActiveScene);
    }
}
