/*
 * Drives the basketball round end to end through the engine host. Each test loads the scene with
 * Load, feeds drags and button clicks through Play.Commands, advances simulated time with
 * EngineHost.Run, and reads the result from the screen dump, the controller's fields or
 * PlayerPrefs. Load stores BasketballGameController.instance in the game field, which every helper
 * and assertion after it reads, so Load must come first in each test. The rule tests go under the
 * input layer instead: they set shot counters, private clock fields or layout state directly and
 * call the controller's methods, so they check scoring, spawning and timers without aiming a real
 * shot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Basketball: a round through the scene builder and the host, and the rules it rests on.</summary>
public class BasketballTests : EngineTest
{
    /// <summary>
    /// Load compares this with the active scene, so the scene is not loaded again when Start or the
    /// before action has already made it active.
    /// </summary>
    static readonly string Scene = AppModel.GameScene(AppModel.GameConfig.Basketball);
    // Drags from mid screen: on the seeded first basket (5, 9.25) a clean swish, then from its net a
    // swish through the next hoop's ring (2x), and straight down into the kill zone.
    static readonly Vector2 Swish = new Vector2(-30, -290), RingSwish = new Vector2(20, -340), Down = new Vector2(0, 300);

    /// <summary>
    /// Set by every Load call once one simulated second has passed, and read by Slots and the
    /// assertions, so it is null until Load runs.
    /// </summary>
    BasketballGameController game;

    /// <summary>
    /// Starts the program on basketball, as a tournament start when the flag is set. It registers a
    /// home scene so Exit and Save have somewhere to go and marks the app as in the foreground. The
    /// before action runs after all this but before the scene loads, which is where tests seed
    /// PlayerPrefs or set up a match. One simulated second then lets the round begin before the
    /// instance is taken.
    /// </summary>
    BasketballGameController Load(bool skillz = false, Action before = null)
    {
        Play.Commands.Start(AppModel.GameConfig.Basketball, skillz);
        EngineHost.RegisterScene(AppModel.HomeScene, () => new GameObject("home"));
        GameSession.appInForeground = true;
        before?.Invoke();
        if (EngineHost.ActiveScene != Scene)
            SceneManager.LoadScene(Scene);
        EngineHost.Run(1f);
        return game = BasketballGameController.instance;
    }

    /// <summary>
    /// Every drag starts at (540, 1000) and lasts 0.3 s, so a shot is fixed by its offset alone;
    /// Swish, for example, ends at (510, 710).
    /// </summary>
    static void Drag(Vector2 d) => Play.Commands.Drag(new Vector2(540, 1000), new Vector2(540, 1000) + d, 0.3f);
    /// <summary>
    /// Fails unless the command reports a click, so a misspelled or hidden button fails here rather
    /// than at a later assertion.
    /// </summary>
    static void Click(string name) => Assert.StartsWith("clicked", Play.Commands.Click(name));
    static string Screen() => Play.Commands.Screen();
    /// <summary>
    /// Picks the clock's line out of the screen dump so pause tests can compare readings as
    /// strings; First throws if no clock line is shown.
    /// </summary>
    static string Clock() => Screen().Split('\n').First(l => l.Contains("text Clock:"));
    /// <summary>
    /// A full hopper reads 4, and each ball taken from it lowers the count by one.
    /// </summary>
    int Slots() => game.hopper.ballParents.Count(i => i.enabled);

    /// <summary>
    /// Ends the round through the End dialog rather than the clock, so the score at that moment
    /// plus the bonus for the balls left becomes the final score; the 7 s let the summary rows
    /// finish appearing before the screen is read.
    /// </summary>
    void EndManually()
    {
        Click("End");
        Click("End Game");
        EngineHost.Run(7f);
    }

    [Fact]
    public void RoundStartsWithTheClockHeldTheHopperAndTheFirstBasket()
    {
        Load();
        string screen = Screen();
        Assert.Contains("text Clock: 2:00", screen);
        Assert.Contains("text Score: 0", screen);
        Assert.Contains("1st Quarter", screen);
        Assert.Contains("STAGE 1", screen);
        Assert.Equal(4, Slots());   // 3 balls and the money ball in reserve
        Transform basket = game.activeBasket.transform;
        Assert.True(basket.gameObject.activeInHierarchy);
        // The first basket sits in an outer column, at x = -5 or 5 of the -5/0/5 columns the
        // column test checks.
        Assert.Equal(5f, Mathf.Abs(basket.position.x));
        Assert.InRange(basket.position.y, 8f, 10f);
        Assert.NotNull(basket.GetComponentInChildren<BasketballNet>());
        // The clock still reads 2:00 three seconds later, so it holds until the first shot rather
        // than counting from the load.
        EngineHost.Run(3f);
        Assert.Contains("text Clock: 2:00", Screen());
    }

    [Fact]
    public void ShotsScoreAndTheNextStageBasketSpawns()
    {
        Load();
        ObstacleParent first = game.activeBasket;
        Drag(Swish);
        EngineHost.Run(3f);
        // The swish is worth 3, and scoring starts the clock, which has left 2:00 three seconds
        // later.
        Assert.Contains("text Score: 3", Screen());
        Assert.DoesNotContain("text Clock: 2:00", Screen());
        // A basket moves to stage 2, deactivates the basket just scored and places the next one
        // more than 5 units above it.
        Assert.Equal(2, game.game.stage);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(game.activeBasket.transform.position.y > first.transform.position.y + 5f);
        Drag(RingSwish);
        EngineHost.Run(3f);
        // The ring doubles the swish's 3 to 6, taking the score from 3 to 9 and counting one ring
        // hit; the hopper stays at 4 since no ball was lost.
        Assert.Contains("text Score: 9", Screen());
        Assert.Equal(1, game.game.statsBonusRingHit);
        Assert.Equal(4, Slots());
    }

    /// <summary>
    /// A rim hit caps the shot at 2 even with banks and bounces, as the (2, 1, 1) row shows. A
    /// money ball adds one to every value: 4 for a swish, 3 for a rim hit. The ring rows fit a
    /// multiplier of tier + 1, so tier 2 on a rim shot gives 2 × 3 = 6.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, false, 0, 2)]   // any rim hit: 2
    [InlineData(2, 1, 1, false, 0, 2)]
    [InlineData(0, 0, 0, false, 0, 3)]   // swish: 2+1
    [InlineData(0, 1, 0, false, 0, 3)]   // off the board: 2+n
    [InlineData(0, 1, 2, false, 0, 5)]
    [InlineData(0, 0, 0, true, 0, 4)]    // money ball: base 3
    [InlineData(1, 0, 0, true, 0, 3)]
    [InlineData(0, 2, 0, true, 0, 5)]
    [InlineData(0, 0, 0, false, 1, 6)]   // a tier-1 ring doubles
    [InlineData(1, 0, 0, false, 2, 6)]
    public void PointsFollowTheTable(int rim, int banks, int bounces, bool money, int ring, int points)
    {
        Load();
        // The counters are written straight onto the active ball, so no shot is simulated;
        // ballScored reads them as though a real shot had set them.
        Basketball ball = game.activeBall;
        ball.setMoneyball(money);
        ball.activeShotRimHits = rim;
        ball.activeShotBanks = banks;
        ball.activeShotBounces = bounces;
        BonusTrigger trigger = game.activeBasket.GetComponentInChildren<BonusTrigger>();
        trigger.bonusTier = ring;
        // The trigger is hit only when a tier is set, so the tier-0 rows score with no ring at
        // all.
        if (ring > 0)
            game.ballHitBonusTrigger(ball, trigger);
        // Null is passed for the second argument, and the stage still advances to 2 as after a
        // real basket.
        game.ballScored(ball, null);
        Assert.Contains("text Score: " + points + "\n", Screen());
        Assert.Equal(2, game.game.stage);
    }

    [Fact]
    public void LostBallsComeFromTheHopperUntilTheRoundEndsOutOfBalls()
    {
        Load();
        var slots = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Each drag straight down sends the ball into the kill zone, and a second later a
            // replacement has come from the hopper, so the slot count drops by one per loss.
            Drag(Down);
            EngineHost.Run(1f);
            slots.Add(Slots());
        }
        Assert.Equal(new[] { 3, 2, 1, 0 }, slots);
        // After four losses the ball in play is the money ball, the last one in the hopper.
        Assert.True(game.activeBall.isMoney);
        // Losing this fifth ball with the hopper empty ends the round, with the out-of-balls
        // banner shown within half a second.
        Drag(Down);
        EngineHost.Run(0.5f);
        Assert.Contains("OUT OF BALLS!", Screen());
        EngineHost.Run(10f);   // the summary's rows fade in one by one
        Assert.Contains("text Summary Title: Out of Balls", Screen());
        // No balls are left over, so the ball bonus is 0.
        Assert.Contains("text Ball Bonus: 0", Screen());
        // Exit returns to the home scene that Load registered.
        Click("Exit");
        EngineHost.Run(1f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }

    [Fact]
    public void TimeUpAddsTheRemainingBallsSavesTheBestsAndNewGameRestarts()
    {
        Load();
        EngineHost.Run(1f);   // the swish scores later in the round too
        Drag(Swish);
        EngineHost.Run(130f);   // the clock, the end delay, then the summary's rows fade in
        string screen = Screen();
        Assert.Contains("text Clock: 0:00", screen);
        Assert.Contains("text Summary Title: Time's Up", screen);
        Assert.Contains("text Ball Bonus: 11", screen);   // 4 balls at 2, the money ball at 3
        // The final 14 is the swish's 3 plus that 11.
        Assert.Contains("text Final Score: 14", screen);
        Assert.Contains("button New Game", screen);
        Assert.Contains("button Exit", screen);
        // Outside a tournament the summary offers New Game and Exit but no Save.
        Assert.DoesNotContain("button Save", screen);
        // With no earlier scores saved, the all-time best and the daily best both become 14.
        Assert.Equal(14, PlayerPrefs.GetInt("HIGHSCORE_Basketball_v2"));
        Assert.Equal(14, PlayerPrefs.GetInt("TopScoreToday_Basketball"));
        // New Game resets the score, clock, summary and hopper within one second, in the same
        // scene.
        Click("New Game");
        EngineHost.Run(1f);
        screen = Screen();
        Assert.Contains("text Score: 0", screen);
        Assert.Contains("text Clock: 2:00", screen);
        Assert.DoesNotContain("Summary Title", screen);
        Assert.Equal(4, Slots());
    }

    [Theory]
    [InlineData(0, 0, null, 20, 20)]        // first game: both bests are this score
    [InlineData(30, 25, 0, 30, 25)]         // today's best stands
    [InlineData(30, 15, 0, 30, 20)]         // beaten today
    [InlineData(30, 25, -1, 30, 20)]        // a new day starts a new daily best
    [InlineData(30, 25, -365, 30, 20)]
    [InlineData(10, 10, 0, 20, 20)]
    public void BestScoresAreKeptPerDayAndForEver(int best, int today, int? dayOffset, int newBest, int newToday)
    {
        // The saved day is shifted by the row's offset. At 0 it is today, so the saved daily best
        // still counts. At -1 or -365 the stored day and year together no longer match today, so
        // the daily best starts again from this game's 20.
        DateTime day = DateTime.Now.AddDays(dayOffset ?? 0);
        Load(before: () =>
        {
            PlayerPrefs.SetInt("HIGHSCORE_Basketball_v2", best);
            // With no offset the daily keys are never written, as on a first game.
            if (dayOffset == null) return;
            PlayerPrefs.SetInt("TopScoreToday_Basketball", today);
            PlayerPrefs.SetInt("TopScoreTodayDay_Basketball", day.DayOfYear);
            PlayerPrefs.SetInt("TopScoreTodayYear_Basketball", day.Year);
        });
        // Writing the score field directly fixes the round's points without aiming shots, so every
        // row ends on the same final score.
        game.game.score = 9;
        EndManually();   // 9 and the 11 of the balls left
        Assert.Contains("text Final Score: 20", Screen());
        Assert.Contains("text High Score: " + newBest, Screen());
        Assert.Contains("text Today Best: " + newToday, Screen());
        Assert.Equal(newBest, PlayerPrefs.GetInt("HIGHSCORE_Basketball_v2"));
        Assert.Equal(newToday, PlayerPrefs.GetInt("TopScoreToday_Basketball"));
        // After every game the stored day is today's, whether or not the daily best changed.
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("TopScoreTodayDay_Basketball"));
        Assert.Equal(newBest == 20, Screen().Contains("text High Score New: New!"));   // "New!" shows on a new best only
        Assert.Equal(newToday == 20, Screen().Contains("text Today Best New: New!"));
    }

    [Fact]
    public void PauseAndTheEndDialogStopTheClockAndInput()
    {
        Load();
        Drag(Swish);
        EngineHost.Run(3f);
        // The swish scored before pausing has already started the clock, so a frozen reading here
        // means the pause stopped it.
        Click("Pause");
        Assert.Contains("text Pause Dialog Title: Game Paused", Screen());
        string clock = Clock();
        Drag(RingSwish);
        EngineHost.Run(2f);
        Assert.Equal(clock, Clock());
        // The drag made during the pause was ignored: only the one shot from before it counts.
        Assert.Equal(1, game.game.statsShot);
        Click("Resume");
        EngineHost.Run(1.5f);
        // After Resume the clock moves again; the assignment keeps the new reading for the next
        // comparison.
        Assert.NotEqual(clock, clock = Clock());

        // The end dialog freezes the clock the same way, and Keep Playing releases it.
        Click("End");
        Assert.Contains("text End Dialog Title: End Game?", Screen());
        EngineHost.Run(1.5f);
        Assert.Equal(clock, Clock());
        Click("Keep Playing");
        EngineHost.Run(1.5f);
        Assert.NotEqual(clock, clock = Clock());

        // Pausing the app through these commands opens the pause dialog, and resuming the app does
        // not close it; only the Resume button restarts the clock.
        Play.Commands.Run("pause", TextWriter.Null);
        Play.Commands.Run("resume", TextWriter.Null);
        EngineHost.Run(1.5f);
        Assert.Contains("Game Paused", Screen());   // back from the background, still paused
        Assert.Equal(clock, Clock());
        Click("Resume");
        EngineHost.Run(1.5f);
        Assert.NotEqual(clock, Clock());

        Click("End");
        // Giving up the ball takes the next one from the hopper, leaving 3 slots.
        Click("Give Up Ball");
        Assert.Equal(3, Slots());
    }

    [Fact]
    public void TournamentMatchTakesItsCatalogFromTheRulesAndSaveReportsTheScore()
    {
        // The before action runs between Start and the scene load. It adds the delegate object,
        // sets the match rule ActiveCatalog=1 and launches the match, so the controller sees the
        // rule as the scene starts.
        Load(skillz: true, before: () =>
        {
            new GameObject("skillz").AddComponent<TetherSkillzDelegateCommon>();
            Play.Commands.Run("match ActiveCatalog=1", TextWriter.Null);
            MultiplayerModel.Launch();
        });
        Assert.Equal(1, game.layoutModel.activeCatalog);
        // Catalog 1 spawns baskets whose names begin with Stars.
        Assert.StartsWith("Stars", game.activeBasket.spawnName);
        EndManually();
        // In a match the summary offers Save instead of New Game.
        Assert.Contains("button Save", Screen());
        Assert.DoesNotContain("button New Game", Screen());
        Click("Save");
        EngineHost.Run(1f);
        // No shot was taken, so the reported 11 is only the ball bonus for the full hopper; saving
        // then returns to the home scene.
        Assert.Equal(11f, SkillzSandbox.LastReportedScore);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }

    [Theory]
    [InlineData(-5f, 0f, 5f)]     // ball left: the middle, or wrapping round to the right
    [InlineData(0f, -5f, 5f)]
    [InlineData(2.5f, -5f, 5f)]   // halfway counts as the middle
    [InlineData(-2.6f, 0f, 5f)]
    [InlineData(5f, -5f, 0f)]
    public void NextObstacleGoesToAColumnBesideTheBall(float ballX, float colA, float colB)
    {
        // A ball at x = -2.6 is already treated as the left column, while 2.5 is still the middle.
        // Each try starts from a reset layout, so every spawn depends only on the ball's x. Twenty
        // tries collect each column the rule allows, and the sorted set lists them in ascending
        // order to match the expected pair.
        Load();
        var seen = new SortedSet<float>();
        for (int i = 0; i < 20; i++)
        {
            game.layoutModel.reset();
            game.layoutModel.spawnNextObstable(new Vector3(ballX, 0f));
            seen.Add(game.layoutModel.getLastItem().transform.position.x);
        }
        Assert.Equal(new[] { colA, colB }, seen);
    }

    [Theory]
    [InlineData(0, 8f, 10f)]
    [InlineData(10, 8.5f, 11f)]
    [InlineData(20, 9f, 12f)]
    [InlineData(30, 9.5f, 13.5f)]
    [InlineData(50, 10f, 15f)]
    public void ObstacleHeightGrowsWithTheSpawnCount(int spawned, float min, float max)
    {
        Load();
        ObstacleLayoutModel layout = game.layoutModel;
        layout.reset();
        var gaps = new List<float>();
        // The ball stays at y = 3, so each gap is the new obstacle's height above it. Below 40
        // spawns only the obstacle at index spawned is measured; from 40 on, all nine from spawned
        // to spawned + 8 are, so 50 samples indices 50 to 58.
        for (int i = 0; i <= spawned + 8; i++)
        {
            layout.spawnNextObstable(Vector3.up * 3f);
            if (i >= spawned && (spawned >= 40 || i == spawned))
                gaps.Add(layout.getLastItem().transform.position.y - 3f);
        }
        // The 1e-3 margin absorbs float rounding at the ends of the range.
        Assert.All(gaps, g => Assert.InRange(g, min - 1e-3f, max + 1e-3f));
    }

    /// <summary>
    /// The second-quarter badge shows as the clock goes from 91.02 to 90.97 but not from 90.9 to
    /// 90.1, so its threshold lies between 91.02 and 90.97.
    /// </summary>
    [Theory]
    [InlineData(91.02f, 90.97f, "2nd Quarter")]
    [InlineData(90.9f, 90.1f, null)]
    [InlineData(61f, 60f, "3rd Quarter")]
    [InlineData(31.01f, 30.99f, "4th Quarter")]
    [InlineData(30.5f, 29.5f, null)]
    [InlineData(95f, 29f, "2nd Quarter")]   // one badge a frame
    [InlineData(120f, 119f, null)]
    public void QuarterBadgesShowAsTheClockCrossesThem(float last, float now, string badge)
    {
        Load();
        EngineHost.Run(3f);
        // Reflection writes the private timeNow field on the TimedGameController base and calls
        // the private showTimerWarnings with the previous time. Renaming either member fails this
        // test only when it runs, not at compile time.
        typeof(TimedGameController).GetField("timeNow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, now);
        typeof(BasketballGameController).GetMethod("showTimerWarnings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { last });
        Transform clock = game.scoreboard.gameClock.transform;
        // Only the badges left active under the clock count; a shown badge is an instantiated
        // copy, hence the (Clone) suffix.
        var shown = Enumerable.Range(0, clock.childCount).Select(clock.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name);
        Assert.Equal(badge == null ? new string[0] : new[] { badge + "(Clone)" }, shown);
    }

    /// <summary>
    /// The rows fit a warning that sounds when the clock's whole seconds fall from 11 to 10. 11.5 →
    /// 10.9 floors to 11 → 10 and warns, while 12 → 11 and 10.5 → 9.5 (10 → 9) do not.
    /// </summary>
    [Theory]
    [InlineData(11.5f, 10.9f, true)]
    [InlineData(12f, 11f, false)]
    [InlineData(10.5f, 9.5f, false)]
    public void TenSecondWarningSoundsOnceAsTheClockReachesTen(float last, float now, bool warns)
    {
        Load();
        ScoreboardBasketball scoreboard = game.scoreboard;
        scoreboard.setTime(last);
        // Stopping the sound after the first reading means isPlaying shows only whether the second
        // call started it.
        scoreboard.audioModel.timeWarn10s.Stop();
        scoreboard.setTime(now);
        // The clock text shows the whole seconds left, rounded down, through the same formatter.
        Assert.Equal(Formatter.asGameTimeLookup(Mathf.FloorToInt(now)), scoreboard.gameClock.text);
        Assert.Equal(warns, scoreboard.audioModel.timeWarn10s.isPlaying);
    }

    [Theory]
    [InlineData(40, -280, 117.9f)]    // a bank drops in as the clock runs out
    [InlineData(-200, -300, 118.2f)]  // a miss falls into the kill zone after it
    public void ABallLandingAfterTheClockRunsOutLeavesTheRoundOver(float x, float y, float wait)
    {
        Load();
        Drag(Swish);
        // The swish starts the clock at stage 2, and the wait times the second drag so its ball
        // arrives around the moment the two-minute clock runs out.
        EngineHost.Run(wait);
        Drag(new Vector2(x, y));
        EngineHost.Run(3f);
        // The round still ends in PostGame, and the late ball does not move the game past stage 2.
        Assert.Equal(BasketballGameController.State.PostGame, game.state);
        Assert.Equal(2, game.game.stage);
    }

    [Fact]
    public void ANetTakenBackFromThePoolComesBackStill()
    {
        Load();
        BasketballNet prefab = game.activeBasket.GetComponentInChildren<BasketballNet>();
        // The scene net's bone 4 gets a rigidbody with no gravity, so the copy made next carries
        // one whose only motion is the spin set below.
        prefab.bones[4].gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        BasketballNet net = UnityEngine.Object.Instantiate(prefab.gameObject).GetComponent<BasketballNet>();
        Rigidbody2D bone = net.bones[4].GetComponent<Rigidbody2D>();
        bone.angularVelocity = 180f;   // still swinging from a shot
        EngineHost.Run(0.5f);
        // Switching the copy off and on again imitates a pooled net being returned and handed out;
        // afterwards the bone must read zero rotation to three decimals and an angular drag of
        // 0.05.
        net.gameObject.SetActive(false);
        net.gameObject.SetActive(true);
        EngineHost.Run(0.5f);
        Assert.Equal(0f, net.bones[4].localEulerAngles.z, 3);
        Assert.Equal(0.05f, bone.angularDrag);
    }

    [Theory]
    [InlineData(-8f, 0f, 3)]   // the swish passes one side only: no bonus
    [InlineData(1f, 3f, 6)]    // both sides: 3 more
    public void ABonusWithTwoSidesPaysOnlyOnceTheBallHasPassedBoth(float rightX, float rightY, int score)
    {
        Load();
        // Builds a bonus prefab at run time: a tier-3 trigger with two trigger-box sides, the left
        // at the prefab's origin and the right at the row's offset.
        GameObject prefab = Play.Kit.Prefab("Two-sided Bonus");
        BonusTrigger trigger = Play.Kit.Add<BonusTrigger>(prefab);
        trigger.bonusTier = 3;
        // Each side gets its own trigger box and a parent link to the shared BonusTrigger.
        BonusTriggerCollider Side(float x, float y)
        {
            BonusTriggerCollider side = Play.Kit.Add<BonusTriggerCollider>("Side", prefab.transform, new Vector3(x, y));
            Play.Kit.Add<BoxCollider2D>(side.gameObject).isTrigger = true;
            side.parent = trigger;
            return side;
        }
        trigger.childL = Side(0f, 0f);
        trigger.childR = Side(rightX, rightY);
        // The instance is placed at the ball's position, so the left side always lies where the
        // shot begins, and only the right side's place decides whether the swish passes both.
        UnityEngine.Object.Instantiate(prefab).transform.position = game.activeBall.mTransform.position;
        Drag(Swish);
        EngineHost.Run(3f);
        // A paid bonus gives 6, the swish's 3 plus 3 more; an unpaid one leaves the swish's 3.
        Assert.Contains("text Score: " + score + "\n", Screen());
    }
}
