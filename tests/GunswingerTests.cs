/*
 * Plays Gunswinger rounds through the scene builder. Load clears any earlier session, marks the
 * app as in the foreground, and starts the app under the CubeCube configuration. It then
 * optionally sets up and launches a match from a rules string, loads the scene and runs 1.5 s so
 * the hero is placed. Helpers read active UI texts by name and summary numbers with their commas
 * removed. The facts cover streamed terrain and the hero's landing, the clock held by dialogs, the
 * summary with stored bests, timeouts, match rules, and the session's fallbacks and stage seeds
 * without a scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Gunswinger: a round from the scene builder, its clock, its end and summary, match rules.</summary>
public class GunswingerTests : EngineTest
{
    static GunswingerGameController Game => GunswingerGameController.instance;

    /// <summary>Starts as the program does, in a match when rules are given, and runs until the hero is in.</summary>
    static void Load(string rules = null)
    {
        // Cleared so a session left from an earlier fact is not picked up. The foreground flag is
        // set because leaving the foreground is what the pause and resume commands model.
        GameSession.ActiveGame = null;
        GameSession.appInForeground = true;
        Play.Commands.Start(AppModel.GameConfig.CubeCube, rules != null);
        if (rules != null)
        {
            // The match command takes space-separated Key=Value rules, as in RoundTime=30
            // ScoreTime=2.
            Run("match " + rules);
            SkillzCrossPlatform.LaunchSkillz(null);
        }
        SceneManager.LoadScene(Play.GunswingerScene.SceneName);
        EngineHost.Run(1.5f);
    }

    static void Run(string line) { Play.Commands.Run(line, TextWriter.Null); }

    static bool Shown(string name) { return Play.Commands.Hierarchy().Any(g => g.activeInHierarchy && g.name == name); }

    static string Text(string name)
    {
        // Requiring a Text component skips a same-named object that has none.
        return Play.Commands.Hierarchy().First(g => g.activeInHierarchy && g.name == name && g.GetComponent<Text>() != null).GetComponent<Text>().text;
    }

    /// <summary>
    /// Summary fields group thousands with commas, as in 3,597, so the commas are removed before
    /// parsing.
    /// </summary>
    static int Summary(string name) { return int.Parse(Text(name).Replace(",", "")); }

    static Hero[] Heroes() { return HeroSpawner.instance.GetComponentsInChildren<Hero>(); }

    static float SpawnY(int piece)
    {
        // activePrefabs is keyed by piece index, which can be negative.
        return Game.terrainSpawner.activePrefabs[piece].GetComponentInChildren<HeroSpawnPoint>().transform.position.y;
    }

    [Fact]
    public void RoundStartsWithHeroLandedOnFirstPieceAndTerrainAroundCamera()
    {
        Load();
        Hero hero = Game.hero;
        // Pieces -1, 0 and 1 are live around the camera at the start.
        Assert.Equal(new[] { -1, 0, 1 }, Game.terrainSpawner.activePrefabs.Keys.OrderBy(k => k));
        Assert.Equal(-45f, hero.transform.position.x, 2);
        EngineHost.Run(1f);
        Assert.Equal(SpawnY(0) + 2f, hero.transform.position.y, 1);   // the capsule's half height above the ground
        Assert.Equal("60:00", Text("Clock"));
        EngineHost.Run(2f);
        Assert.Equal("59:58", Text("Clock"));

        // dropped over piece 3, the hero falls and lands; the camera follows and pieces 2..4 stream in
        hero.transform.position = new Vector3(300, 60, 0);
        // Five seconds let the hero fall from y = 60 onto piece 3 and come to rest, with the
        // camera following in x.
        EngineHost.Run(5f);
        Assert.Equal(hero.transform.position.x, Camera.main.transform.position.x);
        Assert.Equal(new[] { -1, 0, 1, 2, 3, 4 }, Game.terrainSpawner.activePrefabs.Keys.OrderBy(k => k));
        Assert.Equal(0f, hero.mRB.velocity.y, 1);
        // The ground there lies between y = -8 and y = 15. The hero's centre sits 2 above it, with
        // 0.1 of slack each way.
        Assert.InRange(hero.transform.position.y, -50 + 42 + 1.9f, -50 + 65 + 2.1f);
        // Moving the hero must not spawn a second one.
        Assert.Single(Heroes());
    }

    [Theory]
    [InlineData("click Pause", "Pause Dialog", "click Resume")]
    [InlineData("click End", "End Dialog", "click Keep Playing")]
    [InlineData("pause", "Pause Dialog", "resume")]
    public void ClockStopsAndRestarts(string stop, string dialog, string go)
    {
        Load();
        EngineHost.Run(3f);
        Run(stop);
        // Read just after the stop, so the held text can be compared with itself three seconds
        // later.
        string held = Text("Clock");
        Assert.True(Shown(dialog));
        EngineHost.Run(3f);
        Assert.Equal(held, Text("Clock"));
        // The dialog's fade-in completes while the clock is held.
        Assert.Equal(1f, Play.Commands.Hierarchy().First(g => g.name == dialog).GetComponent<CanvasGroup>().alpha);   // faded in
        Run(go);
        EngineHost.Run(2f);
        Assert.False(Shown(dialog));
        Assert.NotEqual(held, Text("Clock"));
    }

    [Fact]
    public void EndDialogScoresTimeLeftRecordsBestsAndSummaryRestartsOrExits()
    {
        Load();
        DateTime now = DateTime.Now;
        PlayerPrefs.SetInt("GUNSWINGER_TopScoreAllTime", 99999);
        PlayerPrefs.SetInt("GUNSWINGER_TopScoreToday", 99999);
        // DayOfYear % 365 + 1 is never today's day: day 364 gives 365, and day 365 gives 1. So the
        // stored today's best counts as stale and is replaced, while the all-time 99999 stands.
        PlayerPrefs.SetInt("GUNSWINGER_TopScoreTodayDay", now.DayOfYear % 365 + 1);   // another day's best
        PlayerPrefs.SetInt("GUNSWINGER_TopScoreTodayYear", now.Year);
        EngineHost.Run(4f);
        Run("click End");
        Run("click End Game");
        Assert.Equal("Game Over", Game.scoreSummaryView.windowTitle.text);
        int score = Summary("Final Score");
        Assert.InRange(score, 3597, 3598);   // 2.5 s of the hour gone, 1 point per second left
        // Only time scores here, so the final score, the time bonus and the new today's best are
        // the same number.
        Assert.Equal(score, Summary("Time Bonus"));
        Assert.Equal(score, Summary("Today Best"));
        Assert.Equal(99999, Summary("Best Ever"));
        Assert.True(Shown("Today New"));
        Assert.False(Shown("Best New"));
        Assert.Equal(99999, PlayerPrefs.GetInt("GUNSWINGER_TopScoreAllTime"));
        Assert.Equal(score, PlayerPrefs.GetInt("GUNSWINGER_TopScoreToday"));
        // Saving a today's best also stores the current day.
        Assert.Equal(now.DayOfYear, PlayerPrefs.GetInt("GUNSWINGER_TopScoreTodayDay"));
        Assert.True(Shown("Play Again") && Shown("Quit") && !Shown("Submit"));

        // Copied to a list because Play Again replaces the seeds, and the new set must differ from
        // the old.
        List<int> seeds = Game.game.stageSeeds.ToList();
        Run("click Play Again");
        Assert.False(Shown("Summary"));
        Assert.Equal("60:00", Text("Clock"));
        Assert.Equal("0", Text("Score"));
        Assert.NotEqual(seeds, Game.game.stageSeeds);
        GunswingerTerrain first = Game.terrainSpawner.activePrefabs[0].GetComponent<GunswingerTerrain>();
        // A fresh first piece puts its spawn at -50 + 100 times the trailing height of piece -1,
        // where the two join.
        Assert.Equal(-50f + 100f * first.getTrailingHeight(-1), SpawnY(0), 3);
        Assert.Single(Heroes());
        EngineHost.Run(1f);
        Assert.Equal(SpawnY(0) + 2f, Game.hero.transform.position.y, 1);

        Run("click End");
        Run("click End Game");
        Run("click Quit");
        EngineHost.Run(1f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }

    [Fact]
    public void TimeoutEndsRoundWithNoBonus()
    {
        Load("RoundTime=3");
        Assert.Equal(":03", Text("Clock"));
        EngineHost.Run(4.5f);
        Assert.Equal(":00", Text("Clock"));
        // The summary waits for gameEndDelay after the clock reaches zero; 2.5 s more passes that
        // delay.
        Assert.False(Shown("Summary"));   // the end waits gameEndDelay
        EngineHost.Run(2.5f);
        Assert.Equal("Time's Up", Game.scoreSummaryView.windowTitle.text);
        // A timeout leaves no time to pay, so the final score and the bonus are both 0.
        Assert.Equal(0, Summary("Final Score"));
        Assert.Equal(0, Summary("Time Bonus"));
    }

    [Fact]
    public void MatchRulesSetClockAndTimeScoreAndSaveReportsScore()
    {
        Load("RoundTime=30 ScoreTime=2 ScoreGameDone=50");
        Assert.Equal(":30", Text("Clock"));
        EngineHost.Run(4f);
        Run("click End");
        Run("click End Game");
        int score = Summary("Final Score");
        // The score stays near 55, the time-bonus figure alone.
        Assert.InRange(score, 54, 56);   // 27.5 s left at 2 points each
        // In a match the summary offers only Submit; Play Again and Quit belong to offline rounds.
        Assert.True(Shown("Submit") && !Shown("Play Again") && !Shown("Quit"));
        Run("click Submit");
        EngineHost.Run(0.5f);
        Assert.Equal((float?)score, SkillzSandbox.LastReportedScore);
    }

    [Fact]
    public void NeighbouringPiecesMeetAtTheirTrailingHeights()
    {
        Load();
        GunswingerTerrainSpawner spawner = Game.terrainSpawner;
        for (int i = -1; i < 4; i++)
        {
            // For each pair from (-1, 0) to (3, 4), the end of one piece's surface, its
            // third-from-last mesh vertex, must meet the next piece's first vertex in world space.
            Transform a = spawner.getTerrainObject(i).transform, b = spawner.getTerrainObject(i + 1).transform;
            Vector3[] va = a.GetComponent<MeshFilter>().mesh.vertices, vb = b.GetComponent<MeshFilter>().mesh.vertices;
            Vector3 tail = a.TransformPoint(va[va.Length - 3]), head = b.TransformPoint(vb[0]);
            Assert.Equal(tail.x, head.x, 3);
            Assert.Equal(tail.y, head.y, 3);
            // The first vertex's local height is the next piece's getTrailingHeight for the
            // previous index, and the spawn point sits on it at local x -0.45.
            Assert.Equal(b.GetComponent<GunswingerTerrain>().getTrailingHeight(i), vb[0].y, 5);
            Vector3 spawn = b.GetComponentInChildren<HeroSpawnPoint>().transform.localPosition;
            Assert.Equal(-0.45f, spawn.x, 5);
            Assert.Equal(vb[0].y, spawn.y, 5);
            spawner.getTerrainLimits(i + 1, out Vector3 min, out Vector3 max);   // the piece's surface, in the world
            Vector3 end = b.TransformPoint(vb[vb.Length - 3]);
            Assert.Equal(head.x, min.x, 3);
            Assert.Equal(end.x, max.x, 3);
            // The limits use only the start and end heights, so a higher or lower point between
            // them does not widen them.
            Assert.Equal(Mathf.Min(head.y, end.y), min.y, 3);
            Assert.Equal(Mathf.Max(head.y, end.y), max.y, 3);
        }
    }

    [Theory]
    [InlineData(149f, 1)]
    [InlineData(151f, 2)]
    [InlineData(-49f, 0)]
    [InlineData(-51f, -1)]
    public void SpawnIndexIsCameraXRoundedToPieces(float x, int index)
    {
        GunswingerTerrainSpawner spawner = Play.Kit.Add<GunswingerTerrainSpawner>("Terrain");
        // The index is camera x / 100 rounded to the nearest whole: 149 gives 1, 151 gives 2, -49
        // gives 0 and -51 gives -1.
        Assert.Equal(index, spawner.getIndexForPos(new Vector3(x, 20, -60)));
    }

    [Theory]
    [InlineData(0f, -1f, -1f, 3600f, 30f, 100f)]
    [InlineData(-5f, 0f, 0f, 3600f, 0f, 0f)]
    [InlineData(90f, 2f, 50f, 90f, 60f, 50f)]
    public void MatchParamsFallBackAndTimeBonusScalesTimeLeft(float round, float ptsTime, float ptsDone, float roundTime, float bonus, float done)
    {
        GunswingerGameSession s = new GunswingerGameSession();
        s.setDefaultParams();
        // A round time of zero or below falls back to 3600. A -1 point rule falls back to 1 a
        // second and 100 for finishing, while 0 stays 0.
        s.addParams(round, ptsTime, ptsDone);
        Assert.Equal(roundTime, s.roundTime);
        Assert.Equal(bonus, s.scoreBonusTime(30f, s.roundTime));
        Assert.Equal(done, s.scoreGameDone());
        // Both scoring calls add into the session's score as well as returning their share.
        Assert.Equal(bonus + done, s.score);
    }

    [Fact]
    public void OfflineSessionSeedsAndStages()
    {
        GunswingerGameSession s = new GunswingerGameSession();
        s.setDefaultParams();
        Assert.Equal(3600f, s.roundTime);
        Assert.Equal(30f, s.scoreBonusTime(30f, s.roundTime));
        Assert.Equal(0f, s.scoreGameDone());
        // Seeds count as not ready while the list is null or empty.
        Assert.False(s.stageSeedsReady());
        s.stageSeeds = new List<int>();
        Assert.False(s.stageSeedsReady());
        s.computeStageSeeds();
        Assert.True(s.stageSeedsReady());
        // Five seeds are made; any index outside 0 to 4 gives stageSeedDefault.
        Assert.Equal(5, s.stageSeeds.Count);
        Assert.Equal(s.stageSeeds[4], s.getStageSeed(4));
        Assert.Equal(s.stageSeedDefault, s.getStageSeed(5));
        Assert.Equal(s.stageSeedDefault, s.getStageSeed(-1));
        // nextStage returns the new stage number, and resetScore puts the stage and score back to
        // zero.
        Assert.Equal(1, s.nextStage());
        s.resetScore();
        Assert.Equal(0, s.stage);
        Assert.Equal(0f, s.score);
    }
}
