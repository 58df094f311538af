/*
 * Drives whole Golf rounds through the engine host. Load starts the app for Golf, optionally
 * queues and launches a sandbox match with the given rules, loads the scene and runs 1.5 s. After
 * that, Run feeds command lines such as drags, waits and clicks, Settle waits until a shot may be
 * aimed, and Text and Shown read the active UI hierarchy by object name. The facts cover terrain,
 * HUD, aiming, ball resets, scoring, the end dialogs, pause, the summary and tournament rules. The
 * last two theories call GolfGameSession's scoring and rule fallbacks directly, without a scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The Golf round through its scene builder and typed input, and the rules it rests on.</summary>
public class GolfTests : EngineTest
{
    // drags that sink the first and second hole of the course in one stroke: the first 1.5 s after
    // the load, the second 8 s after the first (the physics steps keep their phase to the frames)
    const string Sink1 = "drag 540 960 293 713", Sink2 = "drag 540 960 186 606";

    /// <summary>
    /// Both are read through the static instances on every use, so after Play Again or a reload
    /// they give whatever controller and session are current.
    /// </summary>
    static GolfGameController Game => GolfGameController.instance;
    static GolfGameSession Session => GolfGameSession.ActiveGame;

    /// <summary>A round 1.5 s in; with rules, a tournament match by them.</summary>
    static void Load(Dictionary<string, string> rules = null)
    {
        // The second argument turns Skillz on only when rules are given, so a plain Load plays
        // offline.
        Commands.Start(AppModel.GameConfig.Golf, rules != null);
        if (rules != null)
        {
            // SetNextMatch takes the rules and a seed (the seed role shows in HomeTests'
            // MatchRandomRepeatsForTheSameSeed). The match is queued and launched before the scene
            // loads, so the round starts already inside it.
            SkillzSandbox.SetNextMatch(rules, 1);
            SkillzCrossPlatform.LaunchSkillz(null);
        }
        SceneManager.LoadScene(GolfScene.SceneName);
        // Sink1 is tuned to be dragged from exactly this moment, so changing this wait makes it
        // miss.
        EngineHost.Run(1.5f);
    }

    static void Run(params string[] lines)
    {
        // Output goes to a null writer; only the commands' effects on the game matter, and each
        // line finishes before the next runs.
        foreach (string line in lines)
            Commands.Run(line, TextWriter.Null);
    }

    /// <summary>Frames until the next shot may be aimed (the ball at rest or on the next tee).</summary>
    static void Settle()
    {
        // The half second lets a just-fired shot get under way before input is polled. The loop is
        // capped at 1200 frames, so a ball that never settles ends the wait instead of hanging.
        EngineHost.Run(0.5f);
        for (int i = 0; i < 1200 && !Game.isShotInputActive(); i++)
            EngineHost.Step();
    }

    /// <summary>
    /// Only objects active in the hierarchy count, so a hidden panel whose object still exists
    /// reads as not shown.
    /// </summary>
    static bool Shown(string name) => Commands.Hierarchy().Any(g => g.activeInHierarchy && g.name == name);

    /// <summary>
    /// Takes the first active object of that name that carries a Text component; if there is none,
    /// First throws and the fact fails.
    /// </summary>
    static string Text(string name) =>
        Commands.Hierarchy().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<Text>()).First(t => t != null).text;

    static Vector3 Ball => Game.golfBall.mTransform.position;

    /// <summary>
    /// Compares within 0.01 world units and puts both vectors in the failure message.
    /// </summary>
    static void AssertAt(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    [Fact]
    public void RoundStartsWithThreePiecesTheBallOnTheTeeAndTheHud()
    {
        Load();
        // The first three terrain pieces exist from the start; their colliders are compared sorted
        // by name.
        Assert.Equal(new[] { "Terrain Stage 0", "Terrain Stage 1", "Terrain Stage 2" },
            GolfTerrainSpawner.instance.GetComponentsInChildren<PolygonCollider2D>().Select(c => c.name).OrderBy(n => n));
        AssertAt(GolfTerrainSpawner.instance.getTerrainObject(0).GetComponentInChildren<GolfTee>().transform.position, Ball);
        Assert.Equal("5:00", Text("Clock"));
        Assert.Equal("0", Text("Score"));
        Assert.Equal("0", Text("Strokes"));
        Assert.Equal("67 yds", Text("Distance"));
        EngineHost.Run(3f);
        Assert.Equal("4:58", Text("Clock"));
    }

    [Fact]
    public void DragAimsAndReleaseFiresAStroke()
    {
        Load();
        EngineHost.TouchDown(new Vector2(540, 960));
        EngineHost.Step();
        // The pull of (-246, -246) px is 348 px, 15.8% of the 2203 px diagonal of the 1080 x 1920
        // screen. (15.8 - 1) / 29 gives power 51, and the shot points opposite the pull: up and
        // right at 45 degrees.
        EngineHost.TouchMove(new Vector2(294, 714));
        EngineHost.Step();
        Assert.Equal("51", Text("Power"));
        Assert.Equal("45", Text("Angle"));
        EngineHost.TouchUp();
        EngineHost.Run(0.5f);
        Assert.False(Shown("Power"));
        Assert.True(Game.shotStarted);
        // Half a second after release the ball must already be moving, so the Power readout is
        // gone and shotStarted is set.
        Assert.True(Ball.x > -39f && Ball.y > 1f);
        Assert.Equal("+1", Text("Hole Strokes"));
    }

    [Theory]
    [InlineData(-20, 0, null, null)]        // under 1% of the screen diagonal: no power
    [InlineData(-300, 0, "44", "0")]        // 13.6% -> (13.6 - 1) / 29
    [InlineData(300, -300, "63", "135")]    // the shot goes opposite to the pull
    [InlineData(-1000, 0, "100", "0")]      // clamped
    public void ClubPowerAndAngleComeFromTheDrag(float dx, float dy, string power, string angle)
    {
        Load();
        EngineHost.TouchDown(new Vector2(540, 960));
        EngineHost.Step();
        EngineHost.TouchMove(new Vector2(540 + dx, 960 + dy));
        EngineHost.Step();
        // Under the 1% dead zone the Power readout stays hidden rather than showing zero. Worked
        // row: (300, -300) is 424 px, 19.3% of the diagonal, and (19.3 - 1) / 29 = 0.63 gives 63;
        // angles run from the x axis toward y up, so that pull fires at 135.
        Assert.Equal(power != null, Shown("Power"));
        if (power != null)
        {
            Assert.Equal(power, Text("Power"));
            Assert.Equal(angle, Text("Angle"));
        }
    }

    [Fact]
    public void TheBallComesToRestAndTheNextShotIsFromThere()
    {
        Load();
        Run("drag 540 960 440 860");
        Settle();
        Vector3 rest = Ball;
        Assert.True(rest.x > -35f && rest.x < 0f);
        // The readout must have changed from its value at the tee.
        Assert.NotEqual("61 yds", Text("Distance"));
        // A short drag plus 0.1 s fires the second shot. lastFirePos must equal the resting spot,
        // not the tee, and the hole count goes to +2.
        Run("drag 540 960 500 920", "wait 0.1");
        AssertAt(rest, Game.lastFirePos);
        Assert.Equal("+2", Text("Hole Strokes"));
    }

    [Theory]
    [InlineData("drag 540 960 1140 360", true)]     // out at the left: back to the tee
    [InlineData("drag 540 960 540 0", false)]       // straight up out of the top: back to the last spot
    [InlineData("drag 540 960 660 700", true)]     // a lob off the course behind the tee: the kill zone, then the tee
    public void LeavingTheKillLimitsOrTheCourseGivesANewBallAndTheStrokeCounts(string shot, bool toTee)
    {
        Load();
        // Captured before any shot, so this is the tee spot a reset to the tee must return to.
        Vector3 tee = Ball;
        Run("drag 540 960 440 860");
        Settle();
        Vector3 rest = Ball;
        Run(shot);
        Settle();
        // The data row decides whether the new ball appears on the tee or at the last rest. In
        // every row the lost shot still counts, so the hole shows +2 strokes.
        AssertAt(toTee ? tee : rest, Ball);
        Assert.Equal("+2", Text("Hole Strokes"));
    }

    [Fact]
    public void SinkingScoresTheStrokesAndTheStreakThenGoesToTheNextHole()
    {
        Load();
        Run(Sink1, "wait 8");
        Assert.Equal(1, Session.stage);
        Assert.Equal(600, Session.score);                 // a hole in one and the hole
        // Eight seconds cover the ball dropping in and the move to the next hole, where the ball
        // waits on the new tee.
        AssertAt(Game.currentHoleTee.ballSpawnTransform.position, Ball);
        Assert.Equal("1", Text("Strokes"));
        Run(Sink2);
        Settle();
        // Each hole in one raises the streak, so after two the streak is 2. The score is 600 + 500
        // + 100 + 250 = 1450.
        Assert.Equal(2, Session.stage);
        Assert.Equal(2, Session.streak);
        Assert.Equal(1450, Session.score);                // + 500 + 100 + 250 for the streak of 2
        // The HUD is read only after a further three seconds; 1450 then displays with comma
        // grouping.
        Run("wait 3");
        Assert.Equal("1,450", Text("Score"));
        Assert.Equal("2", Text("Strokes"));
    }

    [Fact]
    public void AfterTheLastHoleTheRoundEndsWithTheTimeBonus()
    {
        Commands.Start(AppModel.GameConfig.Golf, false);
        SceneManager.LoadScene(GolfScene.SceneName);
        Session.stageMax = 2;                             // before Start: the first two holes stay the same
        EngineHost.Run(1.5f);
        // With two holes, sinking the second finishes the course. The 10 s wait covers the drop
        // and the end of the round, so the summary is titled Game Complete rather than Time's Up.
        Run(Sink1, "wait 8", Sink2, "wait 10");
        Assert.Equal("Game Complete", Text("Title"));
        Assert.True(Session.scoreFromTime > 280f);
        // The final score is the holes' 1450, the 500 game-done bonus and the unrounded time
        // bonus, compared to three decimal places; the summary shows the bonus rounded.
        Assert.Equal(1450 + 500 + Session.scoreFromTime, Session.score, 3);
        Assert.Equal(Mathf.RoundToInt(Session.scoreFromTime).ToString(), Text("Time Bonus"));
    }

    [Fact]
    public void TheEndDialogSkipsToTheNextHole()
    {
        Load();
        Run("click End");
        Assert.True(Shown("Skip Hole"));
        Run("click Skip Hole", "wait 3");
        Assert.False(Shown("End Dialog"));
        Assert.Equal(1, Session.stage);
        AssertAt(Game.currentHoleTee.ballSpawnTransform.position, Ball);
        Assert.True(Game.isShotInputActive());
        // Skipping moves to the next tee but awards nothing, so the score stays 0 and input is
        // live again.
        Assert.Equal(0, Session.score);
    }

    [Fact]
    public void SkippingAHoleAfterTheClockRanOutInFlightEndsTheRound()
    {
        // In a one-second round the clock runs out while the lob is still airborne, and the round
        // goes on waiting for the shot.
        Load(new Dictionary<string, string> { { "RoundTime", "1" } });
        Run("drag 540 960 500 360", "wait 3");             // a high lob still in the air at 0:00
        Assert.True(Game.shotStarted);
        Assert.Equal(":00", Text("Clock"));
        // With the time gone, skipping ends the round with Time's Up instead of starting the next
        // hole.
        Run("click End", "click Skip Hole", "wait 3");
        Assert.Equal("Time's Up", Text("Title"));
    }

    [Theory]
    [InlineData("click Pause", "click Resume")]
    [InlineData("pause", "resume")]
    public void PauseAndTheBackgroundStopTheClock(string pause, string resume)
    {
        Load();
        EngineHost.Run(2f);
        string clock = Text("Clock");
        // The pause and resume rows are the commands for the app leaving and returning to the
        // foreground. Like the buttons, they must show the dialog and hold the clock text through
        // three seconds.
        Run(pause, "wait 3");
        Assert.True(Shown("Pause Dialog"));
        Assert.Equal(clock, Text("Clock"));
        Run(resume, "wait 2");
        Assert.False(Shown("Pause Dialog"));
        Assert.NotEqual(clock, Text("Clock"));
    }

    [Fact]
    public void TheSummaryShowsTheBestScoresAndItsButtonsWork()
    {
        Load();
        Run(Sink1);
        Settle();
        // Ending after one hole in one still reaches the Game Over summary, with the rest of the
        // clock paid as the time bonus.
        Run("click End", "click End Round", "wait 1");
        Assert.Equal("Game Over", Text("Title"));
        Assert.True(Session.scoreFromTime > 280f);                       // ended early: the time left still pays
        Assert.Equal(Mathf.RoundToInt(Session.scoreFromTime).ToString(), Text("Time Bonus"));
        Assert.Equal(600 + 500 + Session.scoreFromTime, Session.score, 3);   // and the game-done bonus
        // Nothing earlier is stored, so the rounded final score becomes both the all-time best and
        // today's best. Submit shows only in a match, and this round is offline.
        int final = Mathf.RoundToInt(Session.score);
        string best = Text("Final Score");
        Assert.Equal(best, Text("Best Ever"));
        Assert.Equal(final, PlayerPrefs.GetInt("GOLF_TopScoreAllTime"));
        Assert.Equal(final, PlayerPrefs.GetInt("GOLF_TopScoreToday"));
        Assert.False(Shown("Submit"));

        Run("click Play Again", "wait 2");
        Assert.False(Shown("Summary"));
        // Play Again restarts from stage 0 with a zero score in the same scene.
        Assert.Equal(0, Session.stage);
        Assert.Equal("0", Text("Score"));
        Run("click End", "click End Round", "wait 1");
        // The replay ends with nothing sunk and scores lower, so the best shown is still the first
        // round's and the new-best marker stays hidden.
        Assert.Equal(best, Text("Best Ever"));
        Assert.False(Shown("Best New"));

        Assert.Equal("clicked Quit", Commands.Click("Quit"));   // the score pop-ups over it let the tap through
        Run("wait 1");
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }

    [Fact]
    public void ATournamentPlaysByItsRulesAndSaveReportsTheScore()
    {
        Load(new Dictionary<string, string> { { "RoundTime", "12" }, { "ScoreStroke1", "1000" }, { "ScoreStageClear", "7" }, { "StageMax", "2" } });
        // A clock under a minute is shown without a minute figure.
        Assert.Equal(":12", Text("Clock"));
        Run("drag 540 960 322 742", "wait 8");            // a hole in one on the match's course
        // 1000 for the single stroke plus 7 for clearing the hole.
        Assert.Equal(1007, Session.score);
        Run("click End");
        Assert.False(Shown("Skip Hole"));                 // the last of two holes
        // Keep Playing returns to the round until the 12 s clock runs out, which ends it as Time's
        // Up.
        Run("click Keep Playing", "wait 10");
        Assert.Equal("Time's Up", Text("Title"));
        Assert.Equal("1,507", Text("Final Score"));              // with the game-done 500
        Assert.False(Shown("Play Again"));
        // Submit reports the same unrounded total to the sandbox: 1507.
        Run("click Submit", "wait 1");
        Assert.Equal(1507f, SkillzSandbox.LastReportedScore);
    }

    [Theory]
    [InlineData("8", null, "Difficulty: 8")]
    [InlineData("8", "2", "Difficulty: 2")]       // the course's own difficulty wins
    [InlineData("5", null, null)]                 // the middle level shows no banner
    public void TheDifficultyBannerShowsTheMatchTier(string skillz, string course, string banner)
    {
        // A skillz_difficulty of 8 is the value that gives a session difficulty of 0.8 in
        // MatchRulesApplyOrFallBack. When CourseDifficulty is present, it replaces it in the
        // banner too.
        var rules = new Dictionary<string, string> { { "skillz_difficulty", skillz } };
        if (course != null)
            rules["CourseDifficulty"] = course;
        Load(rules);
        Assert.Equal(banner != null, Shown("Rank"));
        if (banner != null)
            Assert.Equal(banner, Text("Rank"));
    }

    [Fact]
    public void TheCameraFramesTeeAndHoleWithTheBorder()
    {
        Load();
        float span = Mathf.Abs(Game.currentFlag.transform.position.x - Game.currentTee.position.x);
        Vector3 tee = Camera.main.WorldToScreenPoint(Game.currentTee.position);
        Vector3 hole = Camera.main.WorldToScreenPoint(Game.currentFlag.transform.position);
        // Tee and hole are framed with a 25-unit border each side. The 1080 px width covers span +
        // 50 units, so the tee sits 1080 * 25 / (span + 50) px from the left; for example, a span
        // of 50 puts it at 270 px.
        Assert.Equal(1080f * 25f / (span + 50f), tee.x, 1);
        Assert.Equal(1080f - tee.x, hole.x, 1);
        // The tee stays in the lower half of the 1920 px height.
        Assert.InRange(tee.y, 0f, 960f);
    }

    [Theory]
    [InlineData(1, 500f)]
    [InlineData(7, 10f)]
    [InlineData(8, 0f)]
    public void StrokesScoreByCountAndOnlyAHoleInOneExtendsTheStreak(int strokes, float points)
    {
        // A bare session with default rules, outside any scene.
        var session = new GolfGameSession();
        session.setDefaultParams();
        session.resetScore();
        // The streak starts at 1. A hole in one raises it to 2 and pays 250; any other count drops
        // it to 1 and pays nothing for it.
        session.streak = 1;
        session.addStroke(strokes);
        // Stroke points fall with the count: 500 for one stroke, 10 for seven, none from eight on.
        Assert.Equal(points, session.scoreStageStrokes());
        Assert.Equal(strokes == 1 ? 2 : 1, session.streak);
        Assert.Equal(strokes == 1 ? 250f : 0f, session.scoreStreak());
    }

    [Theory]
    [InlineData(-1f, -1, -1, -1, -1, 300f, 5, 0.5f)]     // missing rules: the defaults
    [InlineData(60f, 0, 0, 8, -1, 60f, 5, 0.8f)]         // zero points stay, zero holes fall back
    [InlineData(60f, 7, 3, 8, 2, 60f, 3, 0.2f)]          // the course's difficulty wins
    public void MatchRulesApplyOrFallBack(float roundTime, int points, int holes, int skillz, int course,
        float wantTime, int wantHoles, float wantDifficulty)
    {
        var session = new GolfGameSession();
        session.setDefaultParams();
        // The arguments run: round time, eleven point rules all given the same figure, the hole
        // count, two further rules passed as -1, the Skillz difficulty and the course difficulty.
        session.addParams(roundTime, points, points, points, points, points, points, points, points, points, points, points,
            holes, -1, -1, skillz, course);
        session.resetScore();
        Assert.Equal(wantTime, session.roundTime);
        Assert.Equal(wantHoles, session.stageMax);
        Assert.Equal(wantDifficulty, session.difficulty, 3);
        session.addStroke(1);
        Assert.Equal(points < 0 ? 500f : points, session.scoreStageStrokes());
        Assert.Equal(points < 0 ? 100f : points, session.scoreStageDone());
        Assert.Equal(points < 0 ? 500f : points, session.scoreGameDone());
        // The bonus pays the 30 s left at the per-second rule. The default is 1 a second, giving
        // 30; with a rule of 7 it is 210, and with 0 it is nothing.
        Assert.Equal(points < 0 ? 30f : 30f * points, session.scoreBonusTime(30f, 300f));
    }
}
