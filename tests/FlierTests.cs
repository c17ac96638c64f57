/*
 * Drives the flier minigame end to end. The flow covers the start on a tap, flight and boost
 * particles, scoring over time, the question box that stops time, the pause panel, the crash
 * ending with a coin awarded on the server, retry, and the return to the map. The constructor logs
 * a user in at the server, stores the token and login file, and resets two static fields so each
 * test starts from the same values whatever an earlier test left. FlierScene builds every object
 * the scripts look up by name or tag, wiring two pools, two spawn rows and one quiz question.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlierTests : HostTest
{
    string token;

    public FlierTests()
    {
        // The order fixes the build indices: Flappy is 8 and Gaming 9.
        Host.SetBuildList("Start", "SampleScene", "Login", "Config", "EditIxneno", "FaceConversation", "Transition", "LogOut", "Flappy", "Gaming", "Virus");
        Host.RegisterScene("Flappy", FlierScene);
        token = ServerToken("2001", "norte789", "escola_norte");
        PlayerPrefs.SetString("token", token);
        WriteLoginFile("2001", "norte789");
        // Static fields outlive a single test, so they are set here before the scene starts.
        Flappy_Control.ended = true;
        Flappy_Spawner.speed = 1;
    }

    /// <summary>The flier scene: spawner, pools, quiz, pause panel, end screen and canvases.</summary>
    static void FlierScene()
    {
        new GameObject("ReadingFile", typeof(ReadingFile));
        new GameObject("API", typeof(APICustomize)).GetComponent<APICustomize>().checkItensOnStart = false;
        foreach (var n in new[] { "Canvas - UI", "Canvas - Ending" }) new GameObject(n, typeof(Animator));
        foreach (var n in new[] { "Points", "Score", "CoinsWon" }) new GameObject(n, typeof(Text));
        new GameObject("Perks");
        new GameObject("Particle Blur", typeof(ParticleSystem));
        // Two 30x1 limits at y = 6 and y = -6 bound the flight and carry the same FlappyLimit tag
        // as the obstacles.
        foreach (var y in new[] { 6, -6 })
        {
            var limit = new GameObject("Limit", typeof(Collider2D)) { tag = "FlappyLimit" };
            limit.transform.position = new Vector3(0, y);
            limit.GetComponent<Collider2D>().size = new Vector2(30, 1);
        }
        var pooling = new GameObject("Pooling", typeof(Flappy_Pooling)).GetComponent<Flappy_Pooling>();
        // Pool 0 holds six obstacles and pool 1 two boxes; the test takes objects from them by
        // these indices through GetPooledObject.
        pooling.pools = new List<Flappy_Pooling.Pool>
        {
            new Flappy_Pooling.Pool { amountToPool = 6, objectToPool = Host.RegisterPrefab("Obstacle", g => { g.tag = "FlappyLimit"; g.AddComponent<Collider2D>(); g.AddComponent<Flappy_MoveObs>(); }) },
            new Flappy_Pooling.Pool { amountToPool = 2, objectToPool = Host.RegisterPrefab("Box", g => { g.tag = "FlappyBox"; g.AddComponent<Collider2D>(); g.AddComponent<Flappy_MoveObs>(); }) },
        };
        var spawner = new GameObject("Spawner", typeof(Animator), typeof(Flappy_Spawner)).GetComponent<Flappy_Spawner>();
        spawner.playerPrefab = Host.RegisterPrefab("Flier", g => { g.AddComponent<Rigidbody2D>().gravityScale = 0; g.AddComponent<Collider2D>(); g.AddComponent<Flappy_Control>(); });
        spawner.objCoin = Host.RegisterPrefab("Coin", g => { });
        spawner.smokes = new List<GameObject> { Host.RegisterPrefab("Smoke", g => g.AddComponent<ParticleSystem>()) };
        spawner.listOfObjects = new List<Flappy_Spawner.ListOfObjects>
        {
            new Flappy_Spawner.ListOfObjects { objects = new List<int> { 1, 0, 0, 0, 1 } },
            new Flappy_Spawner.ListOfObjects { objects = new List<int> { 0, 0, 0, 1, 0 } },
        };
        var quiz = new GameObject("Quiz", typeof(Flappy_Questions)).GetComponent<Flappy_Questions>();
        quiz.questions = new List<Flappy_Questions.Question> { new Flappy_Questions.Question { enunciado = "2 + 2?", rightOne = "4", wrongOne = "5" } };
        quiz.objQuestion = new GameObject("Question");
        quiz.txtEnunciado = new GameObject("Statement", typeof(Text)).GetComponent<Text>();
        quiz.txtBtn01 = new GameObject("Answer1", typeof(Text)).GetComponent<Text>();
        quiz.txtBtn02 = new GameObject("Answer2", typeof(Text)).GetComponent<Text>();
        new GameObject("Pause", typeof(Animator), typeof(Flappy_PauseControl));
        new GameObject("End", typeof(Flappy_EndControl));
    }

    /// <summary>
    /// Reads the coins field of the first response entry in the profile the server keeps for user
    /// 2001 in unit 1.
    /// </summary>
    int Coins() => System.Text.Json.JsonDocument.Parse(Profile(token, "2001", "1")).RootElement.GetProperty("response")[0].GetProperty("coins").GetInt32();

    [Fact]
    public void FlierStartsOnATapFliesScoresAnswersAndEndsWithCoins()
    {
        Host.Start("Flappy");
        Host.Seconds(1);
        var flier = GameObject.Find("Flier(Clone)");
        // Before any tap the flier waits at its spawn point (-6.5, 0).
        Assert.Equal(new Vector3(-6.5f, 0), flier.transform.position);
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(3);
        Assert.True(Find<Animator>("Canvas - UI").GetBool("started"));
        Assert.True(flier.transform.position.y > 0);
        Host.SetMouse(Vector2.zero, false);
        Host.Frames(1);
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(1);
        Assert.True(flier.GetComponentInChildren<ParticleSystem>().isPlaying);
        Host.SetMouse(Vector2.zero, false);
        Host.Frames(1);
        Assert.False(flier.GetComponentInChildren<ParticleSystem>().isPlaying);
        // With gravity scale 0 the flier would keep its upward speed, so zeroing it keeps the
        // flier clear of the limits while 3.5 s of scoring runs up to 4 points.
        flier.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Host.Seconds(3.5f);
        Assert.Equal("4", Find<Text>("Points").text);
        var rows = GameObject.FindGameObjectsWithTag("FlappyLimit").Where(g => g.name == "Obstacle(Clone)").ToList();
        Assert.NotEmpty(rows);
        Assert.All(rows, r => Assert.True(r.transform.position.x < 10));

        // A pooled box moved onto the flier triggers the question: time scale drops to 0, the
        // statement shows, and a right answer hides the question and spawns a coin.
        var box = Flappy_Pooling.instance.GetPooledObject(1);
        box.SetActive(true);
        box.transform.position = flier.transform.position;
        Host.Frames(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("2 + 2?", Find<Text>("Statement").text);
        // The two answers may appear in either order, so the button showing 4 is picked by its
        // text.
        Flappy_Questions.instance.AnswerThis(Find<Text>("Answer1").text == "4" ? Find<Text>("Answer1") : Find<Text>("Answer2"));
        Assert.Null(GameObject.Find("Question"));
        Assert.NotNull(GameObject.Find("Coin(Clone)"));
        Host.Seconds(2.1f);
        Assert.Equal(1, Time.timeScale);

        box.SetActive(true);
        box.transform.position = flier.transform.position;
        Host.Frames(1);
        // Answer1 may hold either answer here; only the following pause flow is checked.
        Flappy_Questions.instance.AnswerThis(Find<Text>("Answer1"));
        var pause = Find<Flappy_PauseControl>("Pause");
        Host.Seconds(1);
        // Time stays at 0 while paused, even after 2.1 s, and is back at 1 within 0.6 s of
        // unpausing.
        pause.PauseGame();
        Host.Seconds(2.1f);
        Assert.Equal(0, Time.timeScale);
        pause.UnpauseGame();
        Host.Seconds(0.6f);
        Assert.Equal(1, Time.timeScale);

        // An obstacle on the flier ends the run, shows the ending canvas and score line, and
        // leaves one coin in the server profile.
        var obstacle = Flappy_Pooling.instance.GetPooledObject(0);
        obstacle.SetActive(true);
        obstacle.transform.position = flier.transform.position;
        Host.Frames(1);
        Assert.True(Flappy_Control.ended);
        Assert.True(Find<Animator>("Canvas - Ending").GetBool("end"));
        Assert.Matches("^You scored [0-9]+ points$", Find<Text>("Score").text);
        Assert.Equal("and received a coin!", Find<Text>("CoinsWon").text);
        Assert.Equal(1, Coins());

        // Retry is expected to restore time scale 1, zero the points, clear the end flag and
        // remove the obstacle rows; BackToMenu then loads Gaming.
        Find<Flappy_EndControl>("End").RetryScene();
        Host.Frames(2);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0", Find<Text>("Points").text);
        Assert.False(Find<Animator>("Canvas - Ending").GetBool("end"));
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("FlappyLimit"), g => g.name == "Obstacle(Clone)");
        Find<Flappy_EndControl>("End").BackToMenu();
        Host.Frames(2);
        Assert.Equal("Gaming", Host.ActiveScene);
    }

    [Fact]
    public void WrongAnswerBlursAndRowsRecycleOffScreen()
    {
        Host.Start("Flappy");
        Host.Frames(2);
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(1);
        Host.SetMouse(Vector2.zero, false);
        // Zeroing velocity after the start tap keeps the flier from reaching a limit while the
        // question is handled.
        GameObject.Find("Flier(Clone)").GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Flappy_Questions.instance.ShowQuestion();
        // Picking the button that shows 5 gives the wrong answer, which fires the spawner's blur
        // trigger and spawns no coin.
        Flappy_Questions.instance.AnswerThis(Find<Text>("Answer1").text == "5" ? Find<Text>("Answer1") : Find<Text>("Answer2"));
        Assert.True(Find<Animator>("Spawner").IsTriggered("blur"));
        Assert.Null(GameObject.Find("Coin(Clone)"));
        Host.Seconds(2.1f);
        var first = GameObject.FindGameObjectsWithTag("FlappyLimit").First(g => g.name == "Obstacle(Clone)");
        // Moving a row to x = -9.99 is expected to deactivate it within two frames.
        first.transform.position = new Vector3(-9.99f, first.transform.position.y);
        Host.Frames(2);
        Assert.False(first.activeSelf);
    }
}
