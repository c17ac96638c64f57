/*
 * Drives the FaceConversation scene through the Host harness and checks what it shows and loads.
 * The constructor sets the build order, registers builders for the FaceConversation and Transition
 * scenes, and stores a server token and login file for user 1002 with the same credentials, so
 * scene start-up finds a logged-in user. Each test opens the scene, advances simulated time with
 * Host.Seconds or Host.Frames, and presses or releases the mouse. It then finds objects by name
 * and asserts on their sprites, Animator flags, loaded scenes or files under DataPath.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConversationTests : HostTest
{
    public ConversationTests()
    {
        Host.SetBuildList("Start", "Login", "SampleScene", "FaceConversation", "Transition");
        Host.RegisterScene("FaceConversation", FaceScene);
        Host.RegisterScene("Transition", TransitionScene);
        PlayerPrefs.SetString("token", ServerToken("1002", "abc456"));
        WriteLoginFile("1002", "abc456");
    }

    /// <summary>The FaceConversation scene: the face parts, the mic button, subtitles, image and exit panel.</summary>
    static void FaceScene()
    {
        // The camera is created only when none exists and is kept across loads, so reloading
        // scenes within a test never duplicates it. The leaving test later checks that its
        // Animator is enabled.
        if (!GameObject.Find("MainMenu Camera")) UnityEngine.Object.DontDestroyOnLoad(new GameObject("MainMenu Camera", typeof(Camera), typeof(Animator)));
        new GameObject("ReadingFile", typeof(ReadingFile));
        // The flag is set right after the component is added, before Unity runs its Start.
        new GameObject("API", typeof(APICustomize)).GetComponent<APICustomize>().checkItensOnStart = false;
        var canvas = Make("Canvas - Conversation", null, typeof(Animator));
        foreach (var n in new[] { "Left_Eye", "Right_Eye", "Bochecha_Right", "Bochecha", "FeatRight", "FeatLeft", "Eyeglass", "Imagem", "Subtitles" })
            Make(n, canvas, typeof(Image));
        Make("LegBtn", canvas, typeof(Image), typeof(LegBtn));
        Make("txtLeg", canvas, typeof(Text));
        // These get no components. GameObject.Find only returns active objects, so the tests use
        // their presence or absence as the visible state of the exit panel, error text and loading
        // indicator.
        foreach (var n in new[] { "Sair", "txtError", "Load" }) Make(n, canvas);
        new GameObject("Audio Source", typeof(AudioSource));
        new GameObject("Micro", typeof(Animator), typeof(SpriteRenderer), typeof(Collider2D), typeof(Click));
        new GameObject("Control", typeof(Conversation), typeof(WriteFile));
    }

    /// <summary>
    /// The component is looked up again on each use, so it always refers to the Control object in
    /// the scene that is currently loaded.
    /// </summary>
    static Conversation Control => Find<Conversation>("Control");

    void Open()
    {
        Host.Start("FaceConversation");
        // One simulated second gives start-up time to finish before the assertions run.
        Host.Seconds(1);
    }

    [Fact]
    public void OpeningWearsTheFacePartsAndStartsASession()
    {
        Open();
        Assert.Null(GameObject.Find("Load"));
        Assert.NotNull(Find<Image>("Left_Eye").sprite);
        Assert.NotNull(Find<Image>("Bochecha").sprite);
        Assert.Null(Find<Image>("FeatLeft").sprite);
        Assert.Null(Find<Image>("Eyeglass").sprite);
        Assert.Equal(0, Find<Image>("Eyeglass").color.a);
        // sessionID is private, so it is read by reflection. The pattern is 32 lowercase hex
        // digits, the form Guid.ToString("N") produces.
        var session = (string)typeof(Conversation).GetField("sessionID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Control);
        Assert.Matches("^[0-9a-f]{32}$", session);
    }

    [Fact]
    public void HoldToTalkSendsTheRecordingAndPlaysTheAnswerWithItsImage()
    {
        Open();
        Host.SetMouse(Vector2.zero, true);
        Host.Seconds(1.5f);
        Host.SetMouse(Vector2.zero, false);
        Host.Seconds(0.5f);
        Assert.True(File.Exists(Path.Combine(DataPath, "tempAudio.wav")));
        Assert.StartsWith("You spoke for 1.", Find<Text>("txtLeg").text);
        Assert.Contains("<image>", Find<Text>("txtLeg").text);
        Assert.True(GameObject.Find("Imagem").activeSelf);
        Assert.NotNull(Find<Image>("Imagem").sprite);
        var source = Find<AudioSource>("Audio Source");
        Assert.Equal("Answer", source.clip.name);
        Assert.NotNull(GameObject.Find("Micro"));
    }

    [Fact]
    public void AFailedFirstTurnBringsTheMicButtonBack()
    {
        Open();
        Host.SetMouse(Vector2.zero, true);
        Host.Seconds(1.5f);
        // The variable is cleared after recording starts but before the release, so only the turn
        // sent on release runs without it.
        Environment.SetEnvironmentVariable("IXNENO_BACKEND", null);
        Host.SetMouse(Vector2.zero, false);
        Host.Seconds(1);
        Assert.NotNull(GameObject.Find("Micro"));
        Assert.False(Find<Animator>("Canvas - Conversation").GetBool("Talking"));
    }

    [Fact]
    public void SubtitlesToggleIgnoresASecondPressWithinOneSecond()
    {
        Open();
        var face = Find<Animator>("Canvas - Conversation");
        var leg = Find<LegBtn>("LegBtn");
        // A new sprite is assigned so that Assert.Same can prove the button now shows exactly this
        // one.
        leg.on = new Sprite();
        Control.showSubtitle(leg);
        Assert.True(face.GetBool("leg"));
        Assert.Same(leg.on, Find<Image>("LegBtn").sprite);
        // The second call comes with no time passed, so "leg" stays true. After 1.1 s the third
        // call is accepted and turns it off.
        Control.showSubtitle(leg);
        Assert.True(face.GetBool("leg"));
        Host.Seconds(1.1f);
        Control.showSubtitle(leg);
        Assert.False(face.GetBool("leg"));
    }

    [Fact]
    public void WithoutInternetTheErrorShowsAndLeavingSkipsTheExitPanel()
    {
        // This is set before Open so that scene start-up already sees it.
        Environment.SetEnvironmentVariable("IXNENO_OFFLINE", "1");
        Open();
        Assert.True(Control.noInternet);
        Assert.NotNull(GameObject.Find("txtError"));
        Control.OpenBack();
        Host.Seconds(2);
        // Transition is filtered out, so the assertion only requires that SampleScene is the one
        // other scene loaded.
        Assert.Equal(new[] { "SampleScene" }, Host.LoadedScenes.Where(s => s != "Transition"));
    }

    [Fact]
    public void LeavingShowsTheExitPanelThenGoesBackThroughTransition()
    {
        Open();
        Control.OpenBack();
        Assert.NotNull(GameObject.Find("Sair"));
        // GoBack(0) only closes the exit panel. GoBack(1) then leaves, and two seconds let the
        // transition finish.
        Control.GoBack(0);
        Assert.Null(GameObject.Find("Sair"));
        Control.GoBack(1);
        Host.Seconds(2);
        Assert.DoesNotContain("FaceConversation", Host.LoadedScenes);
        Assert.Contains("SampleScene", Host.LoadedScenes);
        Assert.True(Find<Animator>("Canvas - Transition").GetBool("loaded"));
        Assert.True(Find<Animator>("MainMenu Camera").enabled);
    }

    [Fact]
    public void SavedRecordingLoadsBackAsAClip()
    {
        Open();
        // 12000 samples at 24000 Hz in one channel make 0.5 s. The clip is written as
        // tempAudio.wav, read back after one frame, and its length is compared to three decimals.
        var clip = AudioClip.Create("rec", 12000, 1, 24000, false);
        var write = Find<WriteFile>("Control");
        write.CreateAudio(clip);
        write.GetAudioClip();
        Host.Frames(1);
        Assert.Equal("tempAudio.wav", write.audioLoaded.name);
        Assert.Equal(0.5f, write.audioLoaded.length, 3);
    }
}
