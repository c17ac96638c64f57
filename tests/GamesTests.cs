/*
 * Covers the map scene and the virus tapping game reached from it. MapScene builds the player with
 * head and eye sprites, a 20 by 8 playable area, one sign at x = 3 that points at build index 10,
 * the cameras and a HUD. The map test clicks in world units, walks to the sign, checks the HUD
 * text, camera zoom and sprites, then starts the game. VirusScene builds the manager, three
 * spawners sharing one virus prefab, a start panel and a give-up button. Its tests finish a wave
 * by tapping, lose lives to untapped viruses until game over, and hold the give-up button.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamesTests : HostTest
{
    public GamesTests()
    {
        Host.SetBuildList("Start", "SampleScene", "Login", "Config", "EditIxneno", "FaceConversation", "Transition", "LogOut", "Flappy", "Gaming", "Virus");
        Host.RegisterScene("Gaming", MapScene);
        Host.RegisterScene("Virus", VirusScene);
        token = ServerToken("2001", "norte789", "escola_norte");
        PlayerPrefs.SetString("token", token);
        // Writes the same account to login.txt in the semicolon-separated form the app reads.
        File.WriteAllText(Path.Combine(DataPath, "login.txt"), "escola_norte.dbo.;2001;norte789;escola.example;2;3");
    }

    string token;

    static Gamefication_GameSign sign;

    /// <summary>The Gaming scene: the map, the player, a game sign, the cameras and the HUD.</summary>
    static void MapScene()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("CameraMove", typeof(Animator), typeof(Gamification_CameraMove));
        new GameObject("Minimap", typeof(Gamification_MinimapCamera));
        var player = new GameObject("Player", typeof(SpriteRenderer), typeof(Animator), typeof(Collider2D), typeof(Gamification_PlayerMove));
        var move = player.GetComponent<Gamification_PlayerMove>();
        move.objModel = Host.RegisterPrefab("Target", g => { });
        move.objModelCant = Host.RegisterPrefab("Cant", g => { });
        (move.headFront, move.headBack, move.eyesHappy) = (new Sprite(), new Sprite(), new Sprite());
        var head = new GameObject("IxnenoHead", typeof(SpriteRenderer));
        head.transform.SetParent(player.transform);
        var eyes = new GameObject("Eyes");
        eyes.transform.SetParent(head.transform);
        new GameObject("Eye", typeof(SpriteRenderer)).transform.SetParent(eyes.transform);
        new GameObject("PlayableArea", typeof(Collider2D)).GetComponent<Collider2D>().size = new Vector2(20, 8);
        var signObj = new GameObject("Sign", typeof(Collider2D), typeof(Gamefication_GameSign));
        signObj.transform.position = new Vector3(3, 0);
        sign = signObj.GetComponent<Gamefication_GameSign>();
        // Index 10 in the build list above is Virus, the scene the start button is expected to
        // load.
        sign.sceneNumber = 10;
        sign.thisInfo = new Gamification_GameInfo { gameTitle = "Virus", gameDescription = "Tap the viruses" };
        var hud = new GameObject("HUD", typeof(Animator), typeof(Gamification_HUDControl)).GetComponent<Gamification_HUDControl>();
        hud.anim = hud.GetComponent<Animator>();
        hud.gameTitleTxt = new GameObject("Title", typeof(Text)).GetComponent<Text>();
        hud.gameDescTxt = new GameObject("Description", typeof(Text)).GetComponent<Text>();
        new GameObject("StartBtn", typeof(Button), typeof(Gamification_StartBtn));
    }

    /// <summary>
    /// Converts world units to screen pixels, taking (640, 400) as the world origin and 80 pixels
    /// per unit, so Click(3, 0) presses at (880, 400); the press lasts one frame.
    /// </summary>
    static void Click(float x, float y)
    {
        Host.SetMouse(new Vector2(640 + x * 80, 400 + y * 80), true);
        Host.Frames(1);
        Host.SetMouse(Vector2.zero, false);
    }

    [Fact]
    public void MapWalksToTheClickShowsTheSignAndStartsItsGame()
    {
        Host.Start("Gaming");
        Host.Frames(2);
        var player = GameObject.Find("Player");
        Click(3, 0);
        Assert.True(player.GetComponent<Animator>().GetBool("walking"));
        Host.Seconds(1);
        // One second is enough to reach the sign at x = 3, where its description shows and the
        // camera zooms with an offset of (4, 0).
        Assert.Equal(new Vector3(3, 0), player.transform.position);
        Assert.Equal("Tap the viruses", Find<Text>("Description").text);
        Assert.Equal(new Vector2(4, 0), Gamification_CameraMove.instance.dif);
        Assert.True(Find<Animator>("CameraMove").GetBool("zoom"));
        Assert.Same(player.GetComponent<Gamification_PlayerMove>().eyesHappy, Find<SpriteRenderer>("Eye").sprite);
        Host.Seconds(3);
        // With the (4, 0) offset the camera heads toward x = 7, so after three more seconds it is
        // past 6.5.
        Assert.True(GameObject.Find("CameraMove").transform.position.x > 6.5f);
        Assert.True(GameObject.Find("Minimap").transform.position.x > 2.5f);

        // Clicking up and to the left shows the back of the head on the next frame, and walking
        // off the sign hides the HUD and ends the zoom.
        Click(-3, 3);
        Host.Frames(1);
        Assert.Same(player.GetComponent<Gamification_PlayerMove>().headBack, Find<SpriteRenderer>("IxnenoHead").sprite);
        Host.Seconds(2);
        Assert.True(Find<Animator>("HUD").IsTriggered("Hide"));
        Assert.False(Find<Animator>("CameraMove").GetBool("zoom"));
        // y = 4.5 lies outside the 8-unit-high playable area (half height 4), so the Cant marker
        // appears instead of a target and is gone after 1.1 s.
        Click(-3, 4.5f);
        Assert.NotNull(GameObject.Find("Cant(Clone)"));
        Host.Seconds(1.1f);
        Assert.Null(GameObject.Find("Cant(Clone)"));

        // Clicking the start button is expected to load the sign's game.
        Find<Button>("StartBtn").Click();
        Host.Frames(2);
        Assert.Equal("Virus", Host.ActiveScene);
    }

    /// <summary>The virus game (build index 10): manager, spawn points, viruses and the start panel.</summary>
    static void VirusScene()
    {
        new GameObject("ReadingFile", typeof(ReadingFile));
        new GameObject("API", typeof(APICustomize)).GetComponent<APICustomize>().checkItensOnStart = false;
        var manager = new GameObject("Manager", typeof(Animator), typeof(WhackManager)).GetComponent<WhackManager>();
        manager.canvasAnim = manager.GetComponent<Animator>();
        manager.pointsTxt = new GameObject("Points", typeof(Text)).GetComponent<Text>();
        manager.finalPTxt = new GameObject("Final", typeof(Text)).GetComponent<Text>();
        manager.healthSld = new GameObject("Health", typeof(Slider)).GetComponent<Slider>();
        // A Virus prefab from resources is used when one exists; otherwise one tagged Virus with
        // Image, Animator and VirusBehaviour is registered.
        var virus = Resources.Load<GameObject>("Virus") ?? Host.RegisterPrefab("Virus", g => { g.tag = "Virus"; g.AddComponent<Image>(); g.AddComponent<Animator>(); g.AddComponent<VirusBehaviour>(); });
        var spawns = new GameObject("Spawns", typeof(WhackSpawnManager));
        for (int i = 0; i < 3; i++)
        {
            var spawner = new GameObject("Spawner" + i, typeof(WhackSpawner));
            spawner.transform.SetParent(spawns.transform);
            spawner.GetComponent<WhackSpawner>().toSpawn = virus;
        }
        var panel = new GameObject("StartPanel", typeof(Animator), typeof(WhackStartBehaviour));
        new GameObject("StartBtn", typeof(Button)).transform.SetParent(panel.transform);
        var giveUp = new GameObject("GiveUp", typeof(Image), typeof(GiveUpBtnBehaviour));
        giveUp.GetComponent<GiveUpBtnBehaviour>().loadImg = giveUp.GetComponent<Image>();
    }

    /// <summary>
    /// Presses and then releases a pointer on the object, one frame each.
    /// </summary>
    static void Tap(GameObject g)
    {
        Host.Press(g, true);
        Host.Frames(1);
        Host.Press(g, false);
        Host.Frames(1);
    }

    [Fact]
    public void VirusGameSpawnsAfterStartAndTapsScoreAndRaiseTheWave()
    {
        Host.Start("Virus");
        // Before the start button is clicked no virus spawns, even after 2.5 s, and all 3 lives
        // remain.
        Host.Seconds(2.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Virus"));
        Assert.Equal(3, WhackManager.instance.lives);
        Find<Button>("StartBtn").Click();
        Assert.True(Find<Animator>("StartPanel").IsTriggered("Hide"));
        // Taps every live virus once a second for up to 20 s until the first wave counts. Tapping
        // them all gives 50 points, shown padded to five digits as 00050, and raises maxSpawned to
        // 3 with no life lost.
        for (int i = 0; i < 20 && WhackSpawnManager.instance.waveCount == 0; i++)
        {
            Host.Seconds(1);
            foreach (var v in GameObject.FindGameObjectsWithTag("Virus")) if (v.GetComponent<VirusBehaviour>().isAlive) Tap(v);
        }
        Host.Seconds(0.5f);
        Assert.Equal(1, WhackSpawnManager.instance.waveCount);
        Assert.Equal(3, WhackSpawnManager.instance.maxSpawned);
        Assert.Equal(50, WhackManager.instance.points);
        Assert.Equal("00050", Find<Text>("Points").text);
        Assert.Equal(3, WhackManager.instance.lives);
    }

    [Fact]
    public void UntappedVirusesTakeLivesUntilGameOverThenRestartAndLeave()
    {
        Host.Start("Virus");
        Host.Seconds(1);
        Find<Button>("StartBtn").Click();
        // With 2750 points set before viruses go untapped, game over is expected to show 02750 and
        // leave 2 coins in the unit 2 profile.
        WhackManager.instance.points = 2750;
        Host.Seconds(5.5f);
        Assert.True(WhackManager.instance.lives < 3);
        // Waits up to 30 more seconds for the lives to run out.
        for (int i = 0; i < 30 && !WhackManager.instance.isOver; i++) Host.Seconds(1);
        Assert.True(WhackManager.instance.isOver);
        Assert.Equal("02750", Find<Text>("Final").text);
        Assert.Contains("\"coins\":2,", Profile(token, "2001", "2"));
        Assert.True(Find<Animator>("Manager").IsTriggered("GameOver"));
        // Restart reloads Virus with isOver cleared, and LeaveGame returns to Gaming.
        WhackManager.instance.RestartGame();
        Host.Frames(2);
        Assert.Equal("Virus", Host.ActiveScene);
        Assert.False(WhackManager.instance.isOver);
        WhackManager.instance.LeaveGame();
        Host.Frames(2);
        Assert.Equal("Gaming", Host.ActiveScene);
    }

    [Fact]
    public void HoldingGiveUpLeavesOnlyWhenHeldForItsTime()
    {
        Host.Start("Virus");
        Host.Frames(1);
        var giveUp = GameObject.Find("GiveUp");
        // A 0.5 s hold released early keeps the scene and lets the fill fall back to 0, while an
        // unbroken 1.2 s hold leaves for Gaming, so the required hold lies between those times.
        Host.Press(giveUp, true);
        Host.Seconds(0.5f);
        Host.Press(giveUp, false);
        Host.Seconds(1);
        Assert.Equal("Virus", Host.ActiveScene);
        Assert.Equal(0, giveUp.GetComponent<Image>().fillAmount, 2);
        Host.Press(giveUp, true);
        Host.Seconds(1.2f);
        Assert.Equal("Gaming", Host.ActiveScene);
    }
}
