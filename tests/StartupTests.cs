using UnityEngine;
using Xunit;

public class StartupTests : HostTest
{
    [Fact]
    public void FirstLaunchWithoutLoginGoesToLoginScene()
    {
        Host.SetBuildList("Start", "Login", "SampleScene");
        Host.RegisterScene("Start", () => new GameObject("Boot", typeof(ReadParameters), typeof(LoginAPI), typeof(WriteFile)));
        Host.Start("Start");
        Host.Frames(3);
        Assert.Equal("Login", Host.ActiveScene);
        Assert.NotNull(GameObject.Find("Boot"));
    }
}
