/*
 * Checks where the Start scene's boot logic sends the app. It goes to Login on a first launch or
 * when a relogin is refused, and to SampleScene when the stored login is accepted, where
 * ReadingFile parses the login file. SetLoggedIn and WriteLoginFile store credentials before the
 * scene starts, and three frames are enough for boot to decide.
 */
using UnityEngine;
using Xunit;

public class StartupTests : HostTest
{
    public StartupTests()
    {
        Host.SetBuildList("Start", "Login", "SampleScene");
        Host.RegisterScene("Start", BootScene);
    }

    [Fact]
    public void FirstLaunchWithoutLoginGoesToLoginScene()
    {
        Host.Start("Start");
        Host.Frames(3);
        Assert.Equal("Login", Host.ActiveScene);
        // The Boot object is still present after the switch to Login.
        Assert.NotNull(GameObject.Find("Boot"));
    }

    [Fact]
    public void ReloginAcceptedGoesToMainMenuAndReadingFileReadsTheLoginFile()
    {
        SetLoggedIn();
        PlayerPrefs.SetString("IPLocal", "escola.example");
        WriteLoginFile();
        Host.RegisterScene("SampleScene", () => new GameObject("Reader", typeof(ReadingFile)).GetComponent<ReadingFile>().iplocal = true);
        Host.Start("Start");
        Host.Frames(3);
        Assert.Equal("SampleScene", Host.ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("Logado"));
        // An accepted relogin stores a token and writes user 1001 into the server's robot record.
        // The static ReadingFile fields hold the values parsed from the login file.
        Assert.NotEqual("", PlayerPrefs.GetString("token"));
        Assert.Equal("1001", ReadingFile.idmatricula);
        Assert.Equal("escola_centro.dbo.", ReadingFile.banco);
        Assert.Equal("http://localhost:1337", ReadingFile.route);
        Assert.Equal("escola.example", ReadingFile.iploc);
        Assert.Contains("\"idusers\":1001", Post("/api/users/getloginzoerobot", ("robot_id", RobotData.GetAndroidID())));
    }

    [Fact]
    public void ReloginRefusedGoesToLogin()
    {
        // A wrong stored password is refused, so Logado goes back to 0 and boot opens Login.
        SetLoggedIn(password: "wrong");
        WriteLoginFile();
        Host.Start("Start");
        Host.Frames(3);
        Assert.Equal("Login", Host.ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("Logado"));
    }
}
