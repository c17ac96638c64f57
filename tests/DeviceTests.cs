/*
 * Exercises device-facing components against the engine host: the camera preview and photo upload,
 * the motor library calls, a shell script launch, the request log report, the infinite-scroll list
 * demo and the PNG and microphone file helpers. Each test first sets the environment variables or
 * files a component reads and registers a scene built in code. It then starts the scene and
 * advances frames or seconds before asserting on the resulting objects, texts, files or logs. Png
 * writes a one-color image into the per-test data folder for the camera and loader tests.
 */
using Mopsicus.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceTests : HostTest
{
    /// <summary>
    /// Fills a width×height texture with one color, encodes it as PNG and writes it to frame.png in
    /// the data folder, returning the path; a second call overwrites the same file.
    /// </summary>
    string Png(int width, int height)
    {
        var t = new Texture2D(width, height);
        t.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.4f, 0.6f), width * height).ToArray());
        var path = Path.Combine(DataPath, "frame.png");
        File.WriteAllBytes(path, t.EncodeToPNG());
        return path;
    }

    [Fact]
    public void PhotoShowsThePreviewAndSendsThreePhotos()
    {
        // Points the camera at a 32x24 PNG, so the fitter ratio asserted below is 32/24 ≈ 1.333,
        // compared to three decimals.
        Environment.SetEnvironmentVariable("IXNENO_CAMERA_PNG", Png(32, 24));
        Host.RegisterScene("Photo", () =>
        {
            var preview = new GameObject("Preview", typeof(RectTransform), typeof(RawImage), typeof(AspectRatioFitter));
            var photo = preview.AddComponent<TakePhoto>();
            photo.background = preview.GetComponent<RawImage>();
            photo.fit = preview.GetComponent<AspectRatioFitter>();
            new GameObject("TextTeste", typeof(Text));
        });
        Host.Start("Photo");
        Host.Frames(2);
        Assert.IsType<WebCamTexture>(Find<RawImage>("Preview").texture);
        Assert.Equal(32f / 24, Find<AspectRatioFitter>("Preview").aspectRatio, 3);
        // The text is still empty at 0.9 s and holds the reply by 1.1 s, so taking the three
        // photos and sending them finishes between those two marks.
        Find<TakePhoto>("Preview").CorTakePhoto();
        Host.Seconds(0.9f);
        Assert.Equal("", Find<Text>("TextTeste").text);
        Host.Seconds(0.2f);
        var answer = Find<Text>("TextTeste").text;
        Assert.Contains("Received 3 photo(s)", answer);
        Assert.Contains("foto2", answer);
        Assert.Contains("foto3", answer);
    }

    [Fact]
    public void MotorButtonsCallTheMotorLibrary()
    {
        var motors = new GameObject("Motors", typeof(MotorController)).GetComponent<MotorController>();
        var log = Log(() => { motors.MoveForward(); motors.MoveBackward(); motors.TurnLeft(); motors.TurnRight(); motors.StopMotor(); });
        // Each of the five calls is expected to log its own name followed by "result: 0".
        foreach (var m in new[] { "MoveForward", "MoveBackward", "TurnLeft", "TurnRight", "StopMotor" }) Assert.Contains(m + " result: 0", log);
    }

    [Fact]
    public void ShellScriptRunsFromTheDataPath()
    {
        var script = Path.Combine(DataPath, "arquivoteste.sh");
        // The script writes ran.txt next to itself through dirname $0, so the file turning up in
        // DataPath shows it ran from the folder named by IXNENO_APP_DATA.
        File.WriteAllText(script, "#!/bin/sh\necho ran > \"$(dirname \"$0\")/ran.txt\"\n");
        // Without the user execute bit the script could not be started directly.
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("IXNENO_APP_DATA", DataPath);
        new GameObject("Shell", typeof(TestRunShell)).GetComponent<TestRunShell>().RunShell();
        var ran = Path.Combine(DataPath, "ran.txt");
        // The launch can finish after RunShell returns, so the test polls up to 50 times at 100
        // ms, about 5 s, before reading the file.
        for (int i = 0; i < 50 && !File.Exists(ran); i++) Thread.Sleep(100);
        Assert.Equal("ran\n", File.ReadAllText(ran));
    }

    [Fact]
    public void LogReportCountsTheFourRequests()
    {
        var old = Directory.GetCurrentDirectory();
        // On a Unix host the drive-style paths below are relative, so with the working directory
        // moved to DataPath they land inside the test folder; the finally block restores the old
        // directory.
        Directory.SetCurrentDirectory(DataPath);
        try
        {
            Directory.CreateDirectory("C:/Users/Mellanix/Documents/Aqui");
            // Five requests, one line ending in CRLF: the two authUser lines give Logins 2, and
            // both insertmaterial and insert contain /classes/insert, giving 2 class entries but 1
            // material, while /classescontent/insert counts only as content.
            File.WriteAllText("C:/Users/Mellanix/Documents/logZalbeTor.txt",
                "POST /api/users/authUser\r\nPOST /classes/insertmaterial\nPOST /classes/insert\nPOST /classescontent/insert\nPOST /api/users/authUser\n");
            Host.RegisterScene("Report", () => new GameObject("Report", typeof(SplitNRelatorio)));
            Host.Start("Report");
            Host.Frames(1);
            Assert.Equal("Logins: 2\nCadastro de aulas: 2\nCadastro de materiais de aula: 1\nConteudo de aulas: 1",
                File.ReadAllText("C:/Users/Mellanix/Documents/Aqui/relatoriozalbetor.txt"));
        }
        finally { Directory.SetCurrentDirectory(old); }
    }

    [Fact]
    public void ListDemoFillsItsItemsAndLoadsScenes()
    {
        // Login is index 1 in this build list, which is why SceneLoad(1) below is expected to
        // switch to it.
        Host.SetBuildList("Start", "Login");
        Host.RegisterScene("Demo", () =>
        {
            var scroll = new GameObject("Scroll", typeof(RectTransform), typeof(InfiniteScroll)).GetComponent<InfiniteScroll>();
            scroll.Prefab = Host.RegisterPrefab("Item", g => new GameObject("Label", typeof(Text)).transform.SetParent(g.transform));
            var demo = new GameObject("Demo", typeof(Demo1));
            // Scroll and Count are non-public instance fields, set through reflection before the
            // scene starts; Count 5 yields five items labelled 0 to 4.
            typeof(Demo1).GetField("Scroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo.GetComponent<Demo1>(), scroll);
            typeof(Demo1).GetField("Count", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(demo.GetComponent<Demo1>(), 5);
        });
        Host.Start("Demo");
        Host.Frames(1);
        var items = GameObject.Find("Scroll").GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "0", "1", "2", "3", "4" }, items.Select(t => t.text));
        // The fifth item sits at y = -600, which matches 4 × -150 if each item is spaced 150 units
        // below the previous one.
        Assert.Equal(new Vector2(0, -600), GameObject.Find("Item4").GetComponent<RectTransform>().anchoredPosition);
        Find<Demo1>("Demo").SceneLoad(1);
        Host.Frames(1);
        Assert.Equal("Login", Host.ActiveScene);
    }

    [Fact]
    public void FileHelpersLoadPngsAndKeepTheMicroFileValid()
    {
        // A missing file gives null rather than an exception.
        Assert.Null(ReadingFile.LoadPNG(Path.Combine(DataPath, "missing.png")));
        Assert.Equal(32, ReadingFile.LoadPNG(Png(32, 24)).width);

        // With two microphones listed, the stored values 5 and 7 both read back as 0, and after 7
        // the file is rewritten to "0".
        Environment.SetEnvironmentVariable("IXNENO_MICROPHONES", "Mic A,Mic B");
        var micro = Path.Combine(DataPath, "micro.txt");
        Host.RegisterScene("Files", () => new GameObject("Files", typeof(ReadingFile), typeof(WriteFile)));
        Host.Start("Files");
        Host.Frames(1);
        var g = GameObject.Find("Files");
        Assert.Equal(0, g.GetComponent<WriteFile>().CheckMicro());
        Assert.Equal("0", File.ReadAllText(micro));
        g.GetComponent<ReadingFile>().UpdateMicro(1);
        Assert.Equal(1, g.GetComponent<ReadingFile>().CheckMicro());
        File.WriteAllText(micro, "5");
        Assert.Equal(0, g.GetComponent<WriteFile>().CheckMicro());
        File.WriteAllText(micro, "7");
        Assert.Equal(0, g.GetComponent<ReadingFile>().CheckMicro());
        Assert.Equal("0", File.ReadAllText(micro));

        // The error text is found by the name txtError, so the object is created just before Error
        // is called.
        new GameObject("txtError", typeof(Text));
        g.GetComponent<WriteFile>().Error("Oops");
        Assert.Equal("Oops", Find<Text>("txtError").text);
    }
}
