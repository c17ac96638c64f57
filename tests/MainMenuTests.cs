/*
 * Exercises the main menu scene and the small behaviours around it: the status bar, volume,
 * carousel, scene buttons, student layout, update screen, the sleeping and idle faces, login
 * animation events and a few single-purpose components. Most tests register a scene builder or
 * prefab with the host, start the scene, advance frames or seconds, and read components back with
 * Find. Environment variables set the battery level, charging state and connectivity before a
 * scene starts. The constructor writes a login file before every test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : HostTest
{
    public MainMenuTests()
    {
        Host.SetBuildList("Start", "Login", "SampleScene", "Transition", "Config", "Gaming", "EditIxneno", "FaceConversation");
        Host.RegisterScene("SampleScene", MainMenuScene);
        Host.RegisterScene("Transition", TransitionScene);
        WriteLoginFile();
    }

    /// <summary>
    /// The controller is looked up on every access, so it always belongs to the SampleScene
    /// instance loaded at that moment. The button test needs this because it restarts the scene for
    /// each case.
    /// </summary>
    static OpenAp Menu => Find<OpenAp>("Controller");

    [Fact]
    public void OpeningShowsTheStatusBarAndKeepsOneCamera()
    {
        // A battery level of 0.1 and the offline flag produce the low-battery colour and the
        // no-wifi icon checked below.
        Environment.SetEnvironmentVariable("IXNENO_BATTERY_LEVEL", "0.1");
        Environment.SetEnvironmentVariable("IXNENO_OFFLINE", "1");
        Host.Start("SampleScene");
        Host.Frames(4);
        var ap = Menu;
        Assert.Equal("Sprites/NoWifi", Find<Image>("WifiLogo").sprite.name);
        Assert.True(Find<Animator>("Canvas").GetBool("NoWifi"));
        Assert.Equal(DateTime.Now.ToShortTimeString(), Find<Text>("Hour").text);
        Assert.Equal(new Vector2(0, -22.5f), Find<RectTransform>("MaskB").anchoredPosition);
        Assert.Equal(new Vector2(0, 2.5f), Find<RectTransform>("MaskB2").anchoredPosition);
        Assert.Equal(ap.corBaixaBateria, ap.imgBattery.color);
        Assert.Same(ap.batFullNot, ap.imgFullBattery.sprite);
        // Once the menu has opened, no Black object is left and All has been moved under Canvas -
        // Background.
        Assert.Null(GameObject.Find("Black"));
        Assert.Equal("Canvas - Background", GameObject.Find("All").transform.parent.name);
        // Charging is turned on after the scene has started, and within 1.1 seconds the battery
        // image shows the charging sprite assigned here.
        Environment.SetEnvironmentVariable("IXNENO_CHARGING", "1");
        ap.batFullCharg = new Sprite();
        Host.Seconds(1.1f);
        Assert.Same(ap.batFullCharg, ap.imgFullBattery.sprite);
        // After five more seconds the Canvas animator's NoWifi bool is false.
        Host.Seconds(5);
        Assert.False(Find<Animator>("Canvas").GetBool("NoWifi"));

        // The first load marks the menu camera as kept across loads. Reloading SampleScene clears
        // that flag and leaves the very same camera object, not a second one.
        Assert.True(OpenAp.cameraDontDestroy);
        var camera = GameObject.Find("MainMenu Camera");
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        Host.Frames(2);
        Assert.False(OpenAp.cameraDontDestroy);
        Assert.Same(camera, GameObject.Find("MainMenu Camera"));
    }

    [Fact]
    public void VolumeSwapsTheSoundIconAndTheSoundFollowsTheSlider()
    {
        // An additive scene adds an AudioSource with VolumeSet, so the test can see the slider
        // value reach a sound in another scene.
        Host.RegisterScene("Sound", () => new GameObject("Beep", typeof(AudioSource), typeof(VolumeSet)));
        Host.Start("SampleScene");
        Host.Frames(4);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Sound", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        var slider = new GameObject("Volume", typeof(Slider)).GetComponent<Slider>();
        // A new slider has value 0, which shows the muted icon. The value 0.7 then shows the sound
        // icon.
        Menu.VolumeChange(slider);
        Assert.Equal("Sprites/SemSom", Find<Image>("Sound").sprite.name);
        slider.value = 0.7f;
        Menu.VolumeChange(slider);
        Assert.Equal("Sprites/Som", Find<Image>("Sound").sprite.name);
        // After three frames the Beep source's volume matches the slider value.
        Host.Frames(3);
        Assert.Equal(0.7f, Find<AudioSource>("Beep").volume);
    }

    [Fact]
    public void CarouselWrapsWhileDraggedAndSettlesOnRelease()
    {
        // Five items sit 200 units apart, from -400 to 400. AppClass, at index 2, starts in the
        // centre at full scale, and the outer items start at scale 0.6.
        Host.RegisterScene("SampleScene", () =>
        {
            MainMenuScene();
            new GameObject("CenterBtns");
            var row = Make("Carousel", GameObject.Find("Canvas"), typeof(ObjectsRect)).GetComponent<ObjectsRect>();
            row.rects = new List<RectTransform>();
            row.space = 200;
            var names = new[] { "Gaming", "Configs", "AppClass", "EditIxneno", "Conversation" };
            for (int i = 0; i < names.Length; i++)
            {
                var item = Make(names[i], row.gameObject, typeof(RectObjAdjust), typeof(Animator));
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(-400 + 200 * i, 0);
                item.GetComponent<RectObjAdjust>().talk = true;
            }
            // CloseVol is placed far from the origin so the drag press does not hit it. The later
            // press at (5000, 5000) does hit it.
            var close = Make("CloseVol", GameObject.Find("Canvas"), typeof(Collider2D), typeof(CloseVol));
            close.transform.position = new Vector3(5000, 5000);
        });
        Host.Start("SampleScene");
        Host.Frames(4);
        var carousel = Find<RectTransform>("Carousel");
        Assert.Equal(new Vector3(1, 1, 1), GameObject.Find("AppClass").transform.localScale);
        Assert.Equal(new Vector3(.6f, .6f, 1), GameObject.Find("Gaming").transform.localScale);

        // Holding the mouse down marks a drag. Moving the row right by 230 pushes Conversation
        // past the edge, and it wraps back by five items times the 200 spacing: 400 - 1000 = -600.
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(1);
        carousel.anchoredPosition = new Vector2(230, 0);
        Host.Frames(1);
        Assert.Equal(-600, Find<RectTransform>("Conversation").anchoredPosition.x);
        Assert.Equal("Go to class", Find<Text>("Status").text);
        Host.SetMouse(Vector2.zero, false);
        // Three seconds after release, the row settles at exactly one spacing, 200.
        Host.Seconds(3);
        Assert.Equal(new Vector2(200, 0), carousel.anchoredPosition);

        // A press on CloseVol clears the volume bool on the Canvas animator.
        Find<Animator>("Canvas").SetBool("volume", true);
        Host.SetMouse(new Vector2(5000, 5000), true);
        Host.Frames(1);
        Assert.False(Find<Animator>("Canvas").GetBool("volume"));
    }

    [Fact]
    public void MenuButtonsOpenTheirScenesThroughTransition()
    {
        // Each case starts SampleScene again, because the previous case replaced it with another
        // scene.
        foreach (var (open, scene) in new (Action<OpenAp>, string)[]
        {
            (m => m.OpenSettings(), "Config"), (m => m.OpenGamification(), "Gaming"), (m => m.GoToEdit(), "EditIxneno"), (m => m.openApp(), "FaceConversation"),
        })
        {
            Host.Start("SampleScene");
            Host.Frames(4);
            open(Menu);
            // Two seconds are enough for Transition to load the target scene and unload
            // SampleScene.
            Host.Seconds(2);
            Assert.Contains(scene, Host.LoadedScenes);
            Assert.DoesNotContain("SampleScene", Host.LoadedScenes);
            Assert.True(Find<Animator>("Canvas - Transition").GetBool("loaded"));
            // DeactivateScene removes the Transition scene one frame later.
            Find<Transition_Controller>("Canvas - Transition").DeactivateScene();
            Host.Frames(1);
            Assert.DoesNotContain("Transition", Host.LoadedScenes);
        }
    }

    [Fact]
    public void StudentRobotLayoutHidesLogOutAndAddsTheConversationLabel()
    {
        // The student flag is set both in PlayerPrefs and on the controller before the menu's
        // first frame.
        PlayerPrefs.SetInt("aluno", 1);
        Host.RegisterScene("SampleScene", () => { MainMenuScene(); Menu.aluno = true; });
        Host.Start("SampleScene");
        Host.Frames(4);
        Assert.Null(GameObject.Find("MakeSound"));
        Assert.Null(GameObject.Find("LogOut"));
        Assert.Equal(new Vector3(-165, 0), GameObject.Find("SettingsAluno").transform.localPosition);
        Assert.NotNull(GameObject.Find("EnterCv"));
        Assert.NotNull(GameObject.Find("settingsText"));
        Assert.Equal("Conversation", Find<Text>("cvText").text);
        // In the student layout, layer 4 of the Canvas animator has weight 0.
        Assert.Equal(0, Find<Animator>("Canvas").layerWeights[4]);
    }

    [Fact]
    public void UpdateScreenOpensClosesAndQuits()
    {
        Host.RegisterPrefab("UpdateScreen/UpdateScreen", g => g.AddComponent<UpdateControl>());
        Host.Start("SampleScene");
        Host.Frames(4);
        Menu.ShowUpdateScreen();
        var screen = Find<UpdateControl>("UpdateScreen(Clone)");
        Assert.Equal("Canvas", screen.transform.parent.name);
        // DontUpdate removes the screen a frame later. updateApp, by contrast, sets Host.Quit at
        // once, with no frame in between.
        screen.DontUpdate();
        Host.Frames(1);
        Assert.Null(GameObject.Find("UpdateScreen(Clone)"));
        Menu.ShowUpdateScreen();
        Find<UpdateControl>("UpdateScreen(Clone)").updateApp();
        Assert.True(Host.Quit);
    }

    [Fact]
    public void SleepingFaceRollsItsFramesAndAClickWakesIt()
    {
        Host.Start("SampleScene");
        Host.Frames(4);
        // The object is reached through the Canvas transform because it starts inactive, and
        // GameObject.Find skips inactive objects.
        var sleep = GameObject.Find("Canvas").transform.Find("IxnenoSleep").gameObject;
        sleep.SetActive(true);
        Host.Frames(2);
        Assert.StartsWith("Mitsuku/Sleeping/Ixneno Sleeping - _001", sleep.GetComponent<Image>().sprite.name);
        // StopNAwake sets wakeup on the child animator. Six seconds later the sprite is back on
        // frame _00000, the sleep effect is gone and IxnenoFace is set. About two seconds after
        // that, the object deactivates itself.
        sleep.GetComponent<IxnenoSleep>().StopNAwake();
        Assert.True(sleep.GetComponentInChildren<Animator>().GetBool("wakeup"));
        Host.Seconds(6);
        Assert.Equal("Mitsuku/Sleeping/Ixneno Sleeping - _00000", sleep.GetComponent<Image>().sprite.name);
        Assert.Null(GameObject.Find("EffectSleep"));
        Assert.True(Find<Animator>("Canvas").GetBool("IxnenoFace"));
        Host.Seconds(2.1f);
        Assert.False(sleep.activeSelf);
    }

    [Fact]
    public void IdleFacePlaysFramesAndAClickClosesTheFaceScene()
    {
        Host.RegisterScene("Rosto", () =>
        {
            new GameObject("Face", typeof(Image), typeof(MitsukuFace), typeof(AudioSource));
            new GameObject("Close", typeof(FaceController));
        });
        Host.Start("Rosto");
        // The static flag is set so the test can see the click clear it.
        OpenAp.faceOpened = true;
        Host.Frames(2);
        Assert.StartsWith("Mitsuku/", Find<Image>("Face").sprite.name);
        // A press anywhere lets FaceController clear the flag and unload the Rosto scene.
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(2);
        Assert.False(OpenAp.faceOpened);
        Assert.DoesNotContain("Rosto", Host.LoadedScenes);
    }

    [Fact]
    public void LoginAnimationEventsSwapTheBackgrounds()
    {
        // FundoFalso is an empty prefab, and only the name of its instance is checked.
        Host.RegisterPrefab("FundoFalso", g => { });
        Host.RegisterScene("Login", () =>
        {
            LoginScene();
            new GameObject("Opening", typeof(AnimeSupportLogin), typeof(AnimateOpening));
            new GameObject("FirstBackGround", typeof(Image));
            new GameObject("Plane", typeof(Image));
            new GameObject("All", typeof(Image));
            new GameObject("Logo");
            var support = new GameObject("Support", typeof(SupportAnimeCall)).GetComponent<SupportAnimeCall>();
            support.trBackground = new GameObject("Back").transform;
            new GameObject("First").transform.SetParent(support.trBackground);
            new GameObject("Second").transform.SetParent(support.trBackground);
            // The camera survives scene loads so that CameraLogOut can set logOut on its animator.
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("MainMenu Camera", typeof(Animator)));
        });
        Host.Start("Login");
        Host.Frames(2);
        // Within a frame, StartOpeningAnime fires the opening trigger and removes the first
        // background.
        Find<AnimeSupportLogin>("Opening").StartOpeningAnime();
        Host.Frames(1);
        Assert.True(Find<Animator>("Canvas - Login").IsTriggered("opening"));
        Assert.Null(Find<Image>("FirstBackGround"));
        var support = Find<SupportAnimeCall>("Support");
        // The fake background is inserted at child index 1 of trBackground, between First and
        // Second, and the login trigger fires.
        support.CreateFakeBackground();
        Assert.Equal("FundoFalso", support.trBackground.GetChild(1).name);
        Assert.True(Find<Animator>("Canvas - Login").IsTriggered("login"));
        support.CameraLogOut();
        Assert.True(Find<Animator>("MainMenu Camera").GetBool("logOut"));
        // A frame after EndOpening, both the fake background and the logo are gone.
        Find<AnimeSupportLogin>("Opening").EndOpening();
        Host.Frames(1);
        Assert.Null(GameObject.Find("FundoFalso"));
        Assert.Null(GameObject.Find("Logo"));
    }

    [Fact]
    public void SmallBehavioursSetOrientationSpeedSliderRingAndButton()
    {
        Host.RegisterScene("Small", () =>
        {
            new GameObject("Portrait", typeof(ChangeOrientation)).GetComponent<ChangeOrientation>().portrait = true;
            new GameObject("Fast", typeof(Animator), typeof(changeSpeeedButton)).GetComponent<changeSpeeedButton>().speed = 2;
            var slider = new GameObject("Slider", typeof(Slider));
            var plus = new GameObject("Plus", typeof(Collider2D), typeof(SliderCol));
            plus.transform.SetParent(slider.transform);
            plus.GetComponent<SliderCol>().add = 0.25f;
            var wheel = new GameObject("Wheel");
            wheel.transform.rotation = Quaternion.Euler(0, 0, 90);
            new GameObject("Ring", typeof(RingNotRot)).transform.SetParent(wheel.transform);
            new GameObject("Late", typeof(Button), typeof(AutoActivate));
        });
        Host.Start("Small");
        // AutoActivate keeps the button disabled at start, and about a second later it becomes
        // interactable.
        Assert.False(Find<Button>("Late").interactable);
        // The press at the origin lands on the Plus collider, which adds 0.25 to a slider that
        // starts at 0.
        Host.SetMouse(Vector2.zero, true);
        Host.Frames(2);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(2f, Find<Animator>("Fast").GetFloat("speed"));
        Assert.Equal(0.25f, Find<Slider>("Slider").value);
        Assert.Equal(-Quaternion.Euler(0, 0, 90).z, GameObject.Find("Ring").transform.rotation.eulerAngles.z, 3);
        Host.Seconds(1);
        Assert.True(Find<Button>("Late").interactable);
    }
}
