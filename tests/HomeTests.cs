/*
 * Drives the home screen and the hand-off into games, then pins the shared shell rules they depend
 * on. Home starts the app for a configuration and registers an empty scene under that game's scene
 * name, so a launch has somewhere to go. It then loads the home scene and steps one frame. Find
 * returns the first scene component of a type, which may be chosen at run time. Screen dumps,
 * clicks and taps act on what a player would see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Cfg = AppModel.GameConfig;

/// <summary>
/// The home screen and the way into the games, driven through play's builder as the program
/// does; then the shell rules the jobs rest on.
/// </summary>
public class HomeTests : EngineTest
{
    /// <summary>Starts the program for a game whose scene is a blank test scene, on the home screen.</summary>
    private static void Home(Cfg config, bool skillz = false)
    {
        Play.Commands.Start(config, skillz);
        // The scene builder does nothing, so launching a game leaves an empty scene whose name can
        // still be checked.
        EngineHost.RegisterScene(AppModel.GameScene(config), () => { });
        SceneManager.LoadScene(AppModel.HomeScene);
        // One step lets the home scene's components start before anything is read.
        EngineHost.Step();
    }

    private static T Find<T>(Type type = null) where T : Component
    {
        // The cast lets a type chosen at run time be searched while returning T; with no match,
        // the result is null.
        return EngineHost.SceneObjects.Select(g => (T)g.GetComponent(type ?? typeof(T))).FirstOrDefault(c => c != null);
    }

    private static void AssertColor(float r, float g, float b, float a, Color c)
    {
        // Compares each channel within 1e-5, because shades computed in floats will not hit the
        // decimals exactly.
        Assert.Equal(new[] { r, g, b, a }, new[] { c.r, c.g, c.b, c.a }, (x, y) => Math.Abs(x - y) < 1e-5f);
    }

    // ---- jobs ----

    [Theory]
    [InlineData(Cfg.CubeCube, "Panel CC", "Multiplayer Panel", "colorCC")]
    [InlineData(Cfg.Word, "Panel Word", "Word Play Panel", "colorWord")]
    public void HomeShowsTheGamesPanelsAndColours(Cfg config, string gamePanel, string playPanel, string colors)
    {
        Home(config);
        // Keeps the text after the colon of every Title line in the Screen dump. The game's own
        // panel comes first, then the play panel.
        string[] titles = Play.Commands.Screen().Split('\n').Where(l => l.Contains("text Title: ")).Select(l => l.Split(": ")[1].Trim()).ToArray();
        Assert.Equal(new[] { gamePanel, playPanel }, titles);
        HomeScreenController home = Find<HomeScreenController>();
        // The expected colours are read by reflection from the public fields named by the prefix
        // plus Camera or BG, for example colorCCCamera and colorCCBG.
        Assert.Equal(typeof(HomeScreenController).GetField(colors + "Camera").GetValue(home), Camera.main.backgroundColor);
        Assert.Equal(typeof(HomeScreenController).GetField(colors + "BG").GetValue(home), home.bgImage.color);
        // The camera background must not be left transparent.
        Assert.NotEqual(0f, Camera.main.backgroundColor.a);

        Play.Commands.Click("Options");
        // One second covers the sheet sliding in, and one more covers it leaving.
        EngineHost.Run(1f);
        Assert.Contains("text Options Header: Options", Play.Commands.Screen());
        Play.Commands.Click("Close Options");
        EngineHost.Run(1f);
        Assert.DoesNotContain("Options Header", Play.Commands.Screen());
    }

    [Theory]
    [InlineData(Cfg.Basketball, typeof(BasketballHomeShooter), typeof(GolfHomeShooter))]
    [InlineData(Cfg.Golf, typeof(GolfHomeShooter), typeof(BasketballHomeShooter))]
    public void BasketballAndGolfGetTheLeanHomeWithTheirShooterInView(Cfg config, Type shooter, Type other)
    {
        Home(config);
        EngineHost.Run(4f);
        // After the header line, each line is cut at its first three spaces and the rest is kept.
        // Only the play panel's title and its three buttons remain.
        Assert.Equal(new[] { "Title: Multiplayer Panel", "Play", "Multiplayer", "Audio" },
            Play.Commands.Screen().Split('\n').Skip(1).Where(l => l != "").Select(l => l.Split(' ', 4)[3]));
        // This lean home has no HomeScreenController, and only the game's own shooter is present.
        Assert.Null(Find<HomeScreenController>());
        Transform balls = Find<Component>(shooter).transform;
        Assert.Null(Find<Component>(other));
        // At least one of the shooter's balls must project inside the screen rectangle.
        Assert.Contains(balls.GetComponentsInChildren<Rigidbody2D>(), ball =>
            new Rect(0, 0, Screen.width, Screen.height).Contains(Camera.main.WorldToScreenPoint(ball.transform.position)));
    }

    [Fact]
    public void PlayGameCoversTheScreenThenLoadsTheGame()
    {
        Home(Cfg.Golf, skillz: true);
        Play.Commands.Click("Play");
        TransitionView cover = TransitionView.Instance;
        // Play raises the cover at once, fully opaque. The home scene stays for the first 0.2 s
        // while the cover slides in.
        Assert.True(cover.gameObject.activeSelf);
        Assert.Equal(1f, cover.canvasGroup.alpha);
        EngineHost.Run(0.2f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
        Assert.InRange(cover.transform.localPosition.x, 1f, Screen.width - 1f);   // sliding in
        // A tap during the slide lands on the cover, not on the Multiplayer button underneath.
        Assert.Equal("tapped Multiplayer under Cover, which took the tap", Play.Commands.Click("Multiplayer"));
        EngineHost.Run(0.3f);
        Assert.Equal("Golf", EngineHost.ActiveScene);
        // Play is the offline route even with Skillz on, so no match is counted.
        Assert.Equal(0, SkillzSandbox.MatchesPlayed);
    }

    [Theory]
    [InlineData(Cfg.CubeCube)]
    [InlineData(Cfg.Basketball)]
    public void TournamentRulesReachTheGameAndItsScoreIsReported(Cfg config)
    {
        Home(config, skillz: true);
        // Rules queued by the match command pass through the Skillz launch into
        // MultiplayerModel.GetMatchRules.
        Play.Commands.Run("match Rounds=3 Mode=fast", TextWriter.Null);
        Play.Commands.Click("Multiplayer");
        EngineHost.Run(0.2f);
        Assert.Equal(AppModel.GameScene(config), EngineHost.ActiveScene);
        Assert.NotNull(TetherSkillzDelegateCommon.lastMatchInfo);
        Assert.Equal(new Dictionary<string, string> { { "Rounds", "3" }, { "Mode", "fast" } }, MultiplayerModel.GetMatchRules());

        GameSession round = new GameSession { score = 42 };
        // A session made while a match is active counts as multiplayer. Finishing it reports its
        // score, clears the match and returns to the home scene.
        Assert.True(round.multiplayer);                            // made in a match: a multiplayer round
        round.finishGame();
        Assert.Equal(42f, SkillzSandbox.LastReportedScore);
        Assert.Null(TetherSkillzDelegateCommon.lastMatchInfo);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);   // the delegate outlived the game scene
        round = new GameSession { score = 7 };
        Assert.False(round.multiplayer);
        round.finishGame();                                         // no match: nothing reported
        Assert.Equal(42f, SkillzSandbox.LastReportedScore);
    }

    [Fact]
    public void AudioSettingsSurviveAReload()
    {
        Home(Cfg.CubeCube);
        Play.Commands.Click("Audio");
        EngineHost.Run(0.5f);
        Play.Commands.Tap(new Vector2(390, 1110));                                 // a quarter along the sound slider
        Play.Commands.Drag(new Vector2(300, 960), new Vector2(690, 960), 0.3f);   // three quarters along the music slider
        Play.Commands.Click("Music");
        Play.Commands.Click("Haptic");
        Assert.Null(iOSHapticController.instance.lastImpact);   // turned off: no impact
        Assert.Equal(0.25f, AudioModel.audioVolume, 4);
        // Prefs hold the volumes as whole percentages and the toggles as 0 or 1.
        Assert.Equal(new[] { "AudioVolume = 25", "MusicEnabled = 0", "MusicVolume = 75", "Setting-haptic = 0" },
            EngineHost.Prefs.Select(p => p.Key + " = " + p.Value));

        // Resetting the in-memory values shows that the reload reads the settings back from prefs
        // into both the model and the panel.
        AudioModel.audioVolume = AudioModel.musicVolume = 1f;   // forgotten, as by a new start
        AudioModel.musicEnabled = AudioModel.hapticEnabled = true;
        SceneManager.LoadScene(AppModel.HomeScene);
        EngineHost.Step();
        AudioPanel panel = Find<AudioPanel>();
        Assert.Equal((0.25f, 0.75f, false, false), (AudioModel.audioVolume, AudioModel.musicVolume, AudioModel.musicEnabled, AudioModel.hapticEnabled));
        Assert.Equal((0.25f, 0.75f), (panel.audioSlider.value, panel.musicSlider.value));
        Assert.False(panel.musicOnImage.enabled);
        Play.Commands.Click("Audio");
        EngineHost.Run(0.5f);
        Assert.Contains("text Haptic Label: Haptic feedback OFF", Play.Commands.Screen());
        Play.Commands.Click("Haptic");
        // With haptics turned back on, the toggle itself gives a Light impact.
        Assert.Equal("Light", iOSHapticController.instance.lastImpact);
    }

    [Fact]
    public void DecorationsRunCleanlyAndGolfDecoysGoBackToThePool()
    {
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        // Standard error is captured for four decorated homes in turn, 15 s each. The finally
        // restores it even if a run throws.
        Console.SetError(log);
        try
        {
            foreach (Cfg config in new[] { Cfg.ThreeSQ, Cfg.Bubble, Cfg.Basketball, Cfg.Golf })
            {
                Home(config);
                EngineHost.Run(15f);
            }
        }
        finally { Console.SetError(stderr); }
        Assert.DoesNotContain("Exception", log.ToString());
        // The Golf home's decoy balls are reused, so after 15 s of shooting exactly three clones
        // exist.
        Assert.Equal(3, EngineHost.SceneObjects.Count(g => g.name == "Golf Ball(Clone)"));
    }

    [Fact]
    public void BuildSettingsNameTheGameItsVersionAndSkillz()
    {
        Play.Commands.Start(Cfg.Golf);
        // Start without a Skillz argument takes the build asset's setting, which is on for Golf.
        Assert.Equal((Cfg.Golf, true), (AppModel.ActiveConfig, AppModel.SkillzEnabled));
        TetherBuildConfig build = TetherBuildConfig.Instance;
        Assert.Equal(new Vector3Int(1, 8, 38), build.getVersion(Cfg.Golf));
        Assert.Equal(new Vector3Int(1, 1, 36), build.getVersion(Cfg.Basketball));
        // CubeArena keeps no version, so setting one has no effect and it reads as zero.
        build.setVersion(Cfg.CubeArena, new Vector3Int(2, 0, 0));
        Assert.Equal(Vector3Int.zero, build.getVersion(Cfg.CubeArena));
        build.splashConfigGolf = ScriptableObject.CreateInstance<SplashScreenConfig>();
        Assert.Same(build.splashConfigGolf, build.getSplashScreenConfig(Cfg.Golf));
        // TwoSQ has no splash config, so the lookup gives null.
        Assert.Null(build.getSplashScreenConfig(Cfg.TwoSQ));

        Play.Commands.Start(Cfg.Basketball, false);   // a new start reads its own asset
        Assert.Equal((Cfg.Basketball, false), (AppModel.ActiveConfig, AppModel.SkillzEnabled));
    }

    // ---- rules ----

    [Theory]
    [InlineData(Cfg.CubeCube)]
    [InlineData(Cfg.Golf)]
    public void BlockerCallsBackOnceItCoversAndTakesTheTouches(Cfg config)
    {
        Home(config);   // Skillz off: the blocker goes up and nothing is launched
        Play.Commands.Click("Multiplayer");
        EngineHost.Run(0.5f);
        Assert.True(TransitionView.Instance.gameObject.activeSelf);
        Assert.Equal(0, SkillzSandbox.MatchesPlayed);
        // A tap where Play sits reaches nothing while the blocker is up, so the home scene stays.
        Play.Commands.Tap(new Vector2(540, 960));   // on Play
        EngineHost.Run(1f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);

        int calls = 0;
        // The callback waits until the blocker covers the screen, within 0.15 s. With the third
        // argument false, it runs at once.
        TransitionView.ShowBlocker(Colors.white(), () => calls++);
        Assert.Equal(0, calls);
        EngineHost.Run(0.15f);
        Assert.Equal(1, calls);
        TransitionView.ShowBlocker(Colors.white(), () => calls++, false);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void TheSkysDayPassesAndWrapsOnTheHomeScreen()
    {
        Home(Cfg.CubeCube);
        HomeAudioModel audio = Find<HomeAudioModel>();
        var heard = new List<(bool, bool)>();
        // Each run adds to the last, so samples fall at 10, 40, 58, 58 plus one frame, 62 and 70 s
        // of sky time. The day loop plays only by day, the night loop only by night, and neither
        // at dusk or morning.
        foreach (float seconds in new[] { 10f, 30f, 18f, EngineHost.FrameTime, 4f, 8f })   // day, dusk, night (and still the next frame), morning, day again
        {
            EngineHost.Run(seconds);
            heard.Add((audio.timeOfDay.isPlaying, audio.timeOfDayNight.isPlaying));
        }
        Assert.Equal(new[] { (true, false), (false, false), (false, true), (false, true), (false, false), (true, false) }, heard);
    }

    [Fact]
    public void AmbienceSwitchesLoopsBySkyTime()
    {
        Home(Cfg.Golf);
        HomeAudioModel audio = Find<HomeAudioModel>();
        Func<float, (bool, bool)> at = t =>
        {
            // Setting the sky's timeOfDay directly and stepping one frame lets the loops respond.
            // A time of 0.05 is morning, when neither plays.
            GradientSky.instance.timeOfDay = t;
            EngineHost.Step();
            return (audio.timeOfDay.isPlaying, audio.timeOfDayNight.isPlaying);
        };
        Assert.Equal((false, false), at(0.05f));
        Assert.Equal((true, false), at(0.3f));    // day
        Assert.Equal((false, false), at(0.65f));  // dusk
        Assert.Equal((false, true), at(0.8f));    // night
        Assert.Equal((false, false), at(0.05f));  // back to morning
        Assert.Equal((true, false), at(0.3f));
    }

    [Fact]
    public void OfflineRandomStaysInRangeAndSeededSequencesRepeat()
    {
        Play.Commands.Start(Cfg.CubeCube, false);
        for (int i = 0; i < 200; i++)
        {
            // The integer Range excludes its upper bound, so (3, 7) yields 3 to 6.
            Assert.InRange(MultiplayerModel.Random.Range(3, 7), 3, 6);
            Assert.InRange(MultiplayerModel.Random.Range(-1f, 1f), -1f, 1f);
            Assert.Equal(1f, MultiplayerModel.Random.OnUnitSphere().magnitude, 4);
        }
        Func<float[]> seeded = () =>
        {
            MultiplayerModel.Random.SetSeed(9);
            return new[] { MultiplayerModel.Random.SeededValue(), MultiplayerModel.Random.SeededRange(0f, 10f), MultiplayerModel.Random.SeededRange(0, 100) };
        };
        // Resetting the seed to 9 repeats the seeded value, float range and integer range exactly.
        Assert.Equal(seeded(), seeded());
        MultiplayerModel.Random.SetSeed(9);
        float[] radii = Enumerable.Range(0, 400).Select(_ => MultiplayerModel.Random.InsideUnitCircle().magnitude).ToArray();
        Assert.InRange(radii.Max(), 0.9f, 1.0001f);
        // Points spread evenly over the disc fall within half the radius a quarter of the time,
        // about 100 of 400.
        Assert.InRange(radii.Count(r => r < 0.5f), 70, 130);   // uniform in the disc: a quarter within half the radius
    }

    [Fact]
    public void MatchRandomRepeatsForTheSameSeed()
    {
        Play.Commands.Start(Cfg.CubeCube, true);
        Func<int, float[]> match = seed =>
        {
            SkillzSandbox.SetNextMatch(null, seed);
            SkillzCrossPlatform.LaunchSkillz(null);
            // Inside a match, Random draws from the match seed. The same seed must give the same
            // three values, and AbortMatch ends each match before the next.
            float[] values = { MultiplayerModel.Random.Value(), MultiplayerModel.Random.Range(0f, 5f), MultiplayerModel.Random.Range(0, 1000) };
            MultiplayerModel.AbortMatch();
            return values;
        };
        Assert.Equal(match(7), match(7));
        Assert.NotEqual(match(7), match(8));
    }

    [Fact]
    public void SessionResetsAndTakesOnlyTheServerFieldsGiven()
    {
        GameSession session = new GameSession { score = 12, entryId = "e0" };
        session.resetScore();
        GameSession.ActiveGame = session;
        AppModel.Instance.loadFromJson((Dictionary<string, object>)MiniJSON.Json.Deserialize("{\"game\":\"g7\",\"player\":\"p3\"}"));
        AppModel.Instance.loadFromJson(null);
        GameSession.ActiveGame = null;
        // loadFromJson sets the active session's gameId and playerId from the game and player
        // keys. The null call changes nothing, entryId keeps e0 because the JSON lacks it, the
        // score is zeroed by resetScore, and the round time is the 300 s default.
        Assert.Equal((0f, "g7", "p3", "e0", 300f), (session.score, session.gameId, session.playerId, session.entryId, session.roundTime));
    }

    [Fact]
    public void ButtonColoursAreShadesOfTheNormalColour()
    {
        Button button = new GameObject("button").AddComponent<Button>();
        button.setColors(Colors.blue(0.5f));
        // For blue (0.2, 0.45, 0.9, 0.5), highlighted moves 20% toward white (0.2 + 0.8 * 0.2 =
        // 0.36), pressed is 80% of each channel and disabled 60%. Alpha stays 0.5 throughout.
        AssertColor(0.36f, 0.56f, 0.92f, 0.5f, button.colors.highlightedColor);
        AssertColor(0.16f, 0.36f, 0.72f, 0.5f, button.colors.pressedColor);
        AssertColor(0.12f, 0.27f, 0.54f, 0.5f, button.colors.disabledColor);
        AssertColor(0.2f, 0.45f, 0.9f, 0.25f, Colors.alpha(Colors.blue(), 0.25f));
    }

    private class SpeedProbe : Tether.AnimAutoBase
    {
        /// <summary>
        /// Exposes the protected controlSpeed. Each frame it samples a linear 0-to-1 animation over
        /// its own period field.
        /// </summary>
        public float Speed { get { return controlSpeed; } }
        public float period = 1f, value;
        void Update() { value = updateVector(period, Tether.Anim.Modes.Linear, false, Vector3.zero, Vector3.one).x; }
    }

    [Theory]
    [InlineData(0.25f, 1.1f)]
    [InlineData(0.5f, 1.2f)]
    [InlineData(0.75f, 1.35f)]
    public void ObstacleDifficultySpeedsUpItsAnimations(float difficulty, float speed)
    {
        GameObject obstacle = new GameObject("obstacle");
        obstacle.SetActive(false);   // kept out of ObstacleParent.ActiveItems
        GameObject anim = new GameObject("anim");
        anim.transform.SetParent(obstacle.transform);
        SpeedProbe probe = anim.AddComponent<SpeedProbe>();
        // setDifficulty reaches animation components under the obstacle and sets their speed. The
        // rise is not linear: 0.1 for each quarter up to 0.5, then 0.15 for the next.
        obstacle.AddComponent<ObstacleParent>().setDifficulty(difficulty);
        Assert.Equal(speed, probe.Speed, 4);
    }

    [Fact]
    public void StoppedMusicPlaysAgainWhenAskedFor()
    {
        Home(Cfg.CubeCube);
        HomeAudioModel audio = Find<HomeAudioModel>();
        AudioSource track = audio.music;
        // PlayMusic reports true when it plays the track, and after StopMusic the same track must
        // play again.
        Assert.True(audio.PlayMusic(track, false));
        audio.StopMusic();
        Assert.False(track.isPlaying);
        Assert.True(audio.PlayMusic(track, false));
        Assert.True(track.isPlaying);
    }

    [Fact]
    public void SlidingOutWaitsInPlaceAndEndsBackInPlace()
    {
        Home(Cfg.CubeCube);
        Transform title = Play.Commands.Hierarchy().First(g => g.name == "Title").transform;
        Vector3 place = title.localPosition;
        Find<HomeScreenController>().StartCoroutine(Tether.Anim.slideOut(title, Tether.Anim.SlideDir.Down, 0.3f, 0.2f));
        // slideOut leaves the title in place during its delay and puts it back where it started
        // once done.
        Assert.Equal(place, title.localPosition);   // during the delay
        EngineHost.Run(1f);
        Assert.Equal(place, title.localPosition);
    }

    [Fact]
    public void AnAutoAnimationRunsOverThePeriodItIsGiven()
    {
        SpeedProbe probe = new GameObject("anim").AddComponent<SpeedProbe>();
        probe.period = 2f;   // not its own animPeriod of 1
        EngineHost.Run(1.5f);
        // Linear over 2 s, so 1.5 s in gives 0.75.
        Assert.InRange(probe.value, 0.7f, 0.8f);
    }

    [Fact]
    public void AnImageCycleShowsEachImageForItsShareOfThePeriod()
    {
        GameObject cycle = new GameObject("cycle");
        cycle.SetActive(false);
        GameObject[] images = Enumerable.Range(0, 4).Select(i => new GameObject("image " + i)).ToArray();
        cycle.AddComponent<Tether.AnimAutoImageCycle>().images = images;
        cycle.SetActive(true);
        EngineHost.Run(0.45f);   // 4 images in 1.6 s: the second shows from 0.4 s to 0.8 s
        Assert.Equal(new[] { false, true, false, false }, images.Select(i => i.activeSelf));
    }

    [Fact]
    public void AScreenRectOfAPlainTransformIsInScreenPixels()
    {
        Home(Cfg.Golf);   // the camera looks at the origin, 96 pixels to a unit
        Transform marker = new GameObject("marker").transform;
        marker.position = new Vector3(2f, 3f, 0f);
        Rect r = marker.screenRect(Camera.main);
        // The origin maps to the screen centre (540, 960). (2, 3) units adds 192 and 288 px,
        // giving 732 and 1248, and the rect is one unit, 96 px, each way.
        Assert.Equal(new[] { 732f, 1248f, 96f, 96f }, new[] { r.x, r.y, r.width, r.height }, (a, b) => Math.Abs(a - b) < 0.01f);
    }

    // ---- the options sheet and dialogs shown again mid-animation ----

    [Fact]
    public void OptionsSheetShownAgainMidAnimationStaysUpAtRest()
    {
        Home(Cfg.CubeCube);
        Transform dialog = Find<HomeScreenController>().actionSheet.dialogTransform;
        Play.Commands.Click("Options");
        EngineHost.Run(1f);
        Vector3 rest = dialog.position;
        Play.Commands.Click("Close Options");
        Play.Commands.Tap(new Vector2(240, 110));   // Options' lower edge, below the sliding sheet
        EngineHost.Run(1f);
        Assert.Contains("button Close Options", Play.Commands.Screen());
        // Reopened while closing, the sheet ends at its rest position, not partway along its
        // slide.
        Assert.Equal(rest, dialog.position);
        Play.Commands.Click("Close Options");
        EngineHost.Run(1f);
        Play.Commands.Click("Options");
        EngineHost.Run(0.2f);
        Play.Commands.Click("Close Options");   // mid-entrance
        EngineHost.Run(1f);
        Play.Commands.Click("Options");
        EngineHost.Run(1f);
        Assert.Equal(rest, dialog.position);
    }

    [Fact]
    public void PauseDialogShownAgainDuringItsHideStaysUp()
    {
        Play.Commands.Start(Cfg.CubeCube, false);
        SceneManager.LoadScene(Play.GunswingerScene.SceneName);
        EngineHost.Run(1f);
        Play.Commands.Click("Pause");
        EngineHost.Run(1f);
        Play.Commands.Click("Resume");
        // Pause comes right after Resume, while the dialog is still hiding; a second later it must
        // still be up with its Resume button.
        Play.Commands.Click("Pause");
        EngineHost.Run(1f);
        Assert.Contains("button Resume", Play.Commands.Screen());
    }
}
