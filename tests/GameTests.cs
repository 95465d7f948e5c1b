// One short test for each thing the game does, through the host's own scenes, then the rules
// that they rest on.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives the static Engine, Input, Time and PlayerPrefs, which is why parallel test runs
/// are turned off above.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Registered once per run, since a second Register would add every scene name again.
    /// </summary>
    static GameTests() => Scenes.Register();

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one. Held keys, prefs,
    /// time scale and platform would otherwise leak from the previous test; objects and contacts
    /// are reset by the next load.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Engine.Platform = RuntimePlatform.LinuxPlayer;
        foreach (var key in new[] { "w", "d", "space", "left shift" })
            Engine.Release(key);
    }

    private static void Load(string scene)
    {
        Application.LoadLevel(scene);
        // This single frame builds the scene, then runs Start, one FixedUpdate and one Update.
        Engine.Frame();
    }

    private static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    private static void Roll(string key, int frames)
    {
        // GetKeyDown is true only in the first of these frames, because Input.Down is cleared at
        // the end of each frame.
        Engine.Hold(key);
        Step(frames);
        Engine.Release(key);
    }

    private static GameObject Get(string name) => Engine.Find(name);
    private static Vector3 Velocity(string name) => Get(name).GetComponent<Rigidbody>().velocity;
    private static GameState State => Get("Camera").GetComponent<GameState>();
    private static float Alpha(string name) => Get(name).GetComponent<Image>().color.a;
    private static float Yaw => Get("Camera").transform.rotation.eulerAngles.y;
    private static Vector3 CameraOffset => Get("Camera").transform.position - Get("Boll").transform.position;
    private static void Contact(string a, string b) => Engine.Contact(Get(a), Get(b));
    private static void Separate(string a, string b) => Engine.Separate(Get(a), Get(b));

    private static void Swipe(params float[] ys)
    {
        foreach (var y in ys)
        {
            Engine.AddTouch(TouchPhase.Moved, 500f, y);
            Step(1);
        }
        Engine.AddTouch(TouchPhase.Ended, 500f, ys[^1]);
        Step(1);
    }

    [Fact]
    public void AxisKeysPushTheBallAlongWorldZAndX()
    {
        Load("Level0");
        Roll("w", 10);
        // Each frame of w adds 2 to the ball's z velocity, so ten frames give 20. After each push
        // the stub moves the ball by velocity × 0.02: 0.02 × (2 + 4 + … + 20) = 0.02 × 110 = 2.2.
        Assert.Equal(20f, Velocity("Boll").z, 3);
        Assert.Equal(2.2f, Get("Boll").transform.position.z, 3);
        Roll("d", 5);
        Assert.Equal(10f, Velocity("Boll").x, 3);
    }

    [Fact]
    public void EnemyBallsCopyTheMovesAlongTheirCopyAxes()
    {
        Load("Level0");
        Roll("w", 1);
        // Hater copies along (0, 0, -1), so one frame of w gives it -20 along z, ten times the
        // ball's 2 per frame.
        Assert.Equal(-20f, Velocity("Hater").z, 3);
        Roll("d", 1);
        Assert.Equal(-20f, Velocity("Hater").x, 3);
    }

    [Fact]
    public void SpaceBrakesTheBallAndEveryEnemyBall()
    {
        Load("Level0");
        Roll("w", 10);
        Engine.Hold("space");
        Step(1);
        // Roll has already released w. From 20 and -200, one braking frame leaves 18 and -180, a
        // factor of 0.9 for both.
        Assert.Equal(18f, Velocity("Boll").z, 3);
        Assert.Equal(-180f, Velocity("Hater").z, 3);
    }

    [Fact]
    public void MobileButtonsShowDimmedAndMoveAlongOneAxis()
    {
        Engine.Platform = RuntimePlatform.Android;
        Load("Level1");
        var bowl = Get("Boll").GetComponent<Bowl>();
        // On Android the buttons show at alpha 0.25, and a pressed button goes to alpha 1.
        Assert.True(State.MovementButtons.activeSelf);
        foreach (var button in new[] { "Top", "Bottom", "Left", "Right" })
            Assert.Equal(0.25f, Alpha(button));
        bowl.MobileAxisUp();
        Assert.Equal(1f, Alpha("Top"));
        Engine.Hold("d");
        Step(5);
        // With up pressed, holding d moves the ball along z at the usual 2 per frame, while x
        // stays locked by FreezePositionX.
        Assert.Equal(10f, Velocity("Boll").z, 3);
        Assert.Equal(0f, Velocity("Boll").x);
        Assert.Equal(RigidbodyConstraints.FreezePositionX, Get("Boll").GetComponent<Rigidbody>().constraints);
        Engine.Release("d");
        bowl.MobileAxisUpLifted();
        Assert.Equal(0.25f, Alpha("Top"));
        Step(1);
        // After the button is lifted, one frame leaves 10 × 0.9 = 9, and the constraint is
        // cleared.
        Assert.Equal(9f, Velocity("Boll").z, 3);
        Assert.Equal(RigidbodyConstraints.None, Get("Boll").GetComponent<Rigidbody>().constraints);

        Load("Level0");
        // In Level0 the Top image keeps its default alpha of 1.
        Assert.Equal(1f, Alpha("Top"));
    }

    [Fact]
    public void ATouchHoldsTheBrakeUntilLifted()
    {
        Load("Level0");
        Roll("w", 10);
        State.BrakeBoll();
        Step(2);
        // The brake holds across frames: 20 × 0.9 × 0.9 = 16.2. Once it is lifted nothing slows
        // the ball, since the stub body has no drag.
        Assert.Equal(16.2f, Velocity("Boll").z, 3);
        State.UnbrakeBoll();
        Step(2);
        Assert.Equal(16.2f, Velocity("Boll").z, 3);
    }

    [Fact]
    public void AllAxisPlatformStraightensEnemyAxesAndLeavingItBrakesAndRestores()
    {
        Load("Level0");
        Contact("Boll", "AllAxisPlatform");
        var hater = Get("Hater").GetComponent<Hater>();
        // Touching the platform turns Hater's copy axes to +Z and +X, so ten frames of w give +200
        // instead of -200.
        Assert.Equal(Vector3.forward, hater.VerticalCopy);
        Assert.Equal(Vector3.right, hater.HorizontalCopy);
        for (int i = 4; i < 8; i++)
            Assert.True(Get("Hater").transform.GetChild(i).GetComponent<ParticleSystem>().isPlaying);
        Roll("w", 10);
        Assert.Equal(200f, Velocity("Hater").z, 3);

        Separate("Boll", "AllAxisPlatform");
        // Leaving the platform brakes once, taking 20 to 18 and 200 to 180, and restores the
        // mirrored axes.
        Assert.Equal(18f, Velocity("Boll").z, 3);
        Assert.Equal(180f, Velocity("Hater").z, 3);
        Assert.Equal(new Vector3(0f, 0f, -1f), hater.VerticalCopy);
        Assert.Equal(new Vector3(-1f, 0f, 0f), hater.HorizontalCopy);
    }

    [Fact]
    public void TheGutterLosesFlashesAndReloadsTheLevel()
    {
        Load("Level2");
        Roll("w", 10);
        Contact("Boll", "Gutter");
        Assert.Equal("Lost", State.CurrentState);
        // Losing stops time at once. The flash starts on the next frame, and within 25 frames more
        // the level is reloaded with a fresh ball at z 0.
        Assert.Equal(0f, Time.timeScale);
        Step(1);
        Assert.True(State.FlashImage.gameObject.activeSelf);
        Assert.Equal(0.05f, State.FlashImage.color.a, 3);
        Step(25);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal("Playing", State.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Get("Boll").transform.position.z);
    }

    [Fact]
    public void TheWinPlatformRisesWinsAndLoadsTheNextLevelSavingProgress()
    {
        Load("MainMenu");
        State.MainMenuPlayAction();
        Step(1);
        Contact("Boll", "Star");
        Contact("Boll", "WinPlatform");
        // Ten frames raise the platform to y 1 and bring the ball to the platform's z of 20.
        Step(10);
        Assert.Equal(1f, Get("WinPlatform").transform.position.y, 3);
        Assert.Equal(20f, Get("Boll").transform.position.z, 3);
        Assert.Equal("Won", State.CurrentState);
        // The frame counts trace the win. Time runs on for 35 frames and stops within 10 more with
        // the flash shown. 25 frames later Level1 is loaded, with the progress and Level0's one
        // star saved.
        Step(35);
        Assert.Equal(1f, Time.timeScale);
        Step(10);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(State.FlashImage.gameObject.activeSelf);
        Step(25);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level0Stars"));
    }

    [Fact]
    public void AStarHidesSparklesAndShowsTheNextHudStar()
    {
        Load("Level0");
        Contact("Boll", "Star");
        Assert.False(Get("Star").GetComponent<MeshRenderer>().enabled);
        Assert.True(Get("Star").transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        // Star1 is the first HUD star, at scale one once shown.
        Assert.Equal(new Vector3(1f, 1f, 1f), Get("Star1").GetComponent<RectTransform>().localScale);
    }

    [Fact]
    public void TheCameraFollowsAndTurnsOnShiftOrASwipe()
    {
        Load("Level0");
        // The camera starts at (-7, 6.5, -7) and the ball at (0, 0.5, 0), an offset of (-7, 6, -7)
        // at yaw 45.
        var offset = CameraOffset;
        Roll("left shift", 1);
        // One frame of left shift turns the camera 90 degrees about the ball. Yaw 45 - 90 = -45 is
        // kept as 315, and the offset becomes (7, 6, -7): x negated, z unchanged.
        Assert.Equal(315f, Yaw, 3);
        var turned = CameraOffset;
        Assert.Equal(-offset.x, turned.x, 3);
        Assert.Equal(offset.z, turned.z, 3);
        Roll("w", 10);
        var followed = CameraOffset;
        Assert.Equal(turned.x, followed.x, 3);
        Assert.Equal(turned.z, followed.z, 3);
        // A drag from y 100 to y 700 turns the camera back to yaw 45.
        Swipe(100f, 700f);
        Assert.Equal(45f, Yaw, 3);
    }

    [Fact]
    public void CloudsDriftAndStopRotatorSpinsStarsBob()
    {
        Load("Level0");
        // Starting just short of x -10, the cloud crosses it within five frames, and its particles
        // stop.
        Get("Cloud").transform.position = new Vector3(-9.97f, 10f, 0f);
        var starY = Get("Star").transform.position.y;
        Step(5);
        Assert.True(Get("Cloud").transform.position.x < -10f);
        Assert.False(Get("Cloud").GetComponent<ParticleSystem>().isPlaying);
        // The load frame plus five more give the windmill six frames at 1 degree each.
        Assert.Equal(6f, Get("Windmill").transform.rotation.eulerAngles.y, 3);
        Assert.True(Get("Star").transform.position.y > starY);
    }

    [Fact]
    public void PauseMenuPausesPlaysRestartsGoesBackAndFlashes()
    {
        Load("Level0");
        State.PauseAction();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(State.PauseMenu.activeSelf);
        Roll("w", 5);
        // At time scale 0 the stub engine skips FixedUpdate and the physics steps, so holding w
        // gives no speed.
        Assert.Equal(0f, Velocity("Boll").z);
        State.PlayAction();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(State.PauseMenu.activeSelf);
        State.Flash();
        Step(1);
        // After one frame Flash shows the same 0.05 alpha as after a loss.
        Assert.Equal(0.05f, State.FlashImage.color.a, 3);
        Roll("w", 5);
        State.RestartAction();
        Step(1);
        Assert.Equal(0f, Get("Boll").transform.position.z);
        State.BackAction();
        Step(1);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MainMenuOpensScreensShowsStarsClosesAndLoadsLevels()
    {
        Load("MainMenu");
        // Set before the levels screen opens. The list then gives Level2's first two star images
        // the StarCircle sprite and its third none.
        PlayerPrefs.SetInt("Level2Stars", 2);
        State.MainMenuLevelsAction();
        State.MainMenuInfoAction();
        State.MainMenuLoveAction();
        foreach (var screen in new[] { "LevelsMenu", "InfoMenu", "SupportMenu" })
            Assert.Equal(new Vector3(1f, 1f, 1f), Get(screen).GetComponent<RectTransform>().localScale);
        var level2 = Get("Level2").transform;
        Assert.Equal("StarCircle", level2.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Null(level2.GetChild(2).GetComponent<Image>().sprite);
        // Level1 has no saved stars, so even its first star image has no sprite.
        Assert.Null(Get("Level1").transform.GetChild(0).GetComponent<Image>().sprite);
        State.CloseAction();
        foreach (var screen in new[] { "LevelsMenu", "InfoMenu", "SupportMenu" })
            Assert.Equal(Vector3.zero, Get(screen).GetComponent<RectTransform>().localScale);

        State.ChooseLevelAction(5);
        Step(1);
        Assert.Equal("Level5", SceneManager.GetActiveScene().name);
        // Play opens the level saved as CurrentLevel, here Level3.
        PlayerPrefs.SetInt("CurrentLevel", 3);
        State.BackAction();
        Step(1);
        State.MainMenuPlayAction();
        Step(1);
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Load("MainMenu");
        var output = new StringWriter();
        var console = Console.Out;
        // The links only print, so the console is captured here. The finally puts it back for
        // later tests even if a link throws.
        Console.SetOut(output);
        try
        {
            foreach (var link in new Action[] { State.CompanyAction, State.TwitterAction, State.EmailAction, State.WebAction,
                State.RequestLevelsAction, State.RateAction, State.DonateAction, State.JoinAction })
                link();
        }
        finally
        {
            Console.SetOut(console);
        }
        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(8, lines.Length);
        Assert.All(lines, line => Assert.StartsWith("OpenURL ", line));
        // The third link is the mail address, and the sixth carries the platform's enum name.
        Assert.Equal("OpenURL mailto:contact@studio.example", lines[2]);
        Assert.EndsWith("rate.php?platform=LinuxPlayer", lines[5]);
    }

    [Fact]
    public void LevelStartPlaysShowsTheHintAndStartsTheMusic()
    {
        Load("MainMenu");
        Assert.Equal(9, PlayerPrefs.GetInt("MaxLevel"));
        // A zero time scale left over before a load is set back to 1 when the level starts.
        Time.timeScale = 0f;
        Load("Level0");
        Assert.Equal("Playing", State.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("WASD", Get("Hint").GetComponent<TextMesh>().text);
        var music = Get("Camera").GetComponent<AudioSource>();
        Assert.Contains(music.clip.name, new[] { "Piano", "Snowfall" });
        // The music is still silent 120 frames in and is playing by frame 130.
        Step(120);
        Assert.False(music.isPlaying);
        Step(10);
        Assert.True(music.isPlaying);

        Engine.Platform = RuntimePlatform.IPhonePlayer;
        Load("Level0");
        // On iPhone, Level0 has no hint text, while Level1 and Level4 give touch and swipe hints.
        Assert.Null(Get("Hint").GetComponent<TextMesh>().text);
        Load("Level1");
        Assert.Contains("Touch", Get("Hint").GetComponent<TextMesh>().text);
        Load("Level4");
        Assert.Contains("Swipe", Get("Hint").GetComponent<TextMesh>().text);
    }

    [Theory]
    [InlineData(2, "Level2", "Level3")]
    [InlineData(1, "Level3", "Level4")]
    [InlineData(9, "Level9", "Level0")]
    public void NextLevelIsCurrentPlusOneOrTheOpenedLevelPlusOneWrappingPastMaxLevel(int currentLevel, string scene, string next)
    {
        // The next level is the opened level plus one, whatever CurrentLevel held, so CurrentLevel
        // 1 in Level3 still leads to Level4. Level9 wraps to Level0 because MaxLevel is 9, and
        // CurrentLevel is saved to match.
        Load("MainMenu");
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        Load(scene);
        Contact("Boll", "WinPlatform");
        // 80 frames cover the win sequence traced above: 10 + 35 + 10 + 25.
        Step(80);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
        Assert.Equal(next, "Level" + PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void BrakeWorksOnlyWhileGrounded()
    {
        Load("Level0");
        Roll("w", 10);
        // Without the floor contact, space does nothing and the ball keeps 20.
        Separate("Boll", "Floor");
        Engine.Hold("space");
        Step(1);
        Assert.Equal(20f, Velocity("Boll").z, 3);
    }

    [Fact]
    public void AnOnTriggerEnemyBallStaysStillUntilTheBallEnters()
    {
        Load("Level0");
        Roll("w", 5);
        // TriggerHater copies nothing before the ball enters it. After that, one frame of w gives
        // it 20 along its +Z axis.
        Assert.Equal(Vector3.zero, Velocity("TriggerHater"));
        Contact("Boll", "TriggerHater");
        Roll("w", 1);
        Assert.Equal(20f, Velocity("TriggerHater").z, 3);
    }

    [Fact]
    public void AStarIsCountedOnce()
    {
        Load("Level0");
        Contact("Boll", "Star");
        Separate("Boll", "Star");
        Contact("Boll", "Star");
        // A second entry after separating does not show Star2.
        Assert.Equal(Vector3.zero, Get("Star2").GetComponent<RectTransform>().localScale);
    }

    [Fact]
    public void ShortDragsFarApartDoNotTurnTheCamera()
    {
        Load("Level0");
        // Drags of 200 and 100 pixels, each ended by its own touch, leave the yaw at 45, while the
        // 600-pixel drag in the camera test turned it.
        Swipe(100f, 300f);
        Swipe(900f, 1000f);
        Assert.Equal(45f, Yaw, 3);
    }
}
