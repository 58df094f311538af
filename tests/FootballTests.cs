using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Route = FootballRoute.RouteID;
using State = FootballGameController.State;

/// <summary>
/// Football through play's scene builder and typed-style input: the play cycle, the
/// throw, the catch, drop and interception, save and exit; then the rules of yards and downs, of
/// the aim from the drag and of the route plotting.
/// </summary>
public class FootballTests : EngineTest
{
    private FootballGameController game;

    private void Load(bool skillz = false)
    {
        Play.Commands.Start(AppModel.GameConfig.CubeCube, skillz);
        FootballReceiver.ActiveItems.Clear();   // a Reset sends no OnDisable to the last test's receivers
        EngineHost.RegisterScene(AppModel.HomeScene, () => { });
        SceneManager.LoadScene("Football");
        EngineHost.Step();
        game = FootballGameController.instance;
    }

    private static string Screen() { return Play.Commands.Screen(); }

    /// <summary>The drag back from the QB that aims at target: its length sets the throw's reach.</summary>
    private void Throw(Vector3 target)
    {
        Vector3 qb = game.activeAimer.transform.position, dir = (target - qb).normalized;
        float drag = Mathf.Lerp(1f, 10f, ((target - qb).magnitude - 1f) / 49f);
        Play.Commands.Drag(Camera.main.WorldToScreenPoint(qb), Camera.main.WorldToScreenPoint(qb - dir * drag), 0.3f);
        EngineHost.Step();   // the input controller sees the release a frame after the touch ends
    }

    private void Catch(float z)
    {
        FootballReceiver wr = game.activeRunners[0];
        wr.transform.position = new Vector3(5f, 0f, z);
        game.ballCaught(game.activeBall, wr);
    }

    // ---- jobs ----

    [Fact]
    public void APlayLinesUpThenReceiversRunAndDefendersCover()
    {
        Load();
        EngineHost.Run(1.5f);
        Assert.Equal(State.PreSnap, game.state);
        Assert.Contains("text Down: 1st", Screen());
        Assert.Contains("text To Go: 10", Screen());
        Assert.All(game.activeRunners, r => Assert.Equal(1f, r.transform.position.z, 3));
        Assert.Equal(new Vector3(-12f, 0f, 9f), game.activeDefenders[1].transform.position);

        EngineHost.Run(1.5f);
        Assert.Contains("text State: Playing", Screen());
        Assert.All(game.activeRunners, r => Assert.True(r.state == FootballReceiver.State.Running && r.transform.position.z > 4f));
        Assert.All(game.activeDefenders, d => Assert.Equal(FootballDefender.State.Covering, d.state));
        FootballDefender def = game.activeDefenders[0];
        Vector3 nearest = game.activeRunners.Select(r => r.transform.position - def.transform.position).OrderBy(d => d.sqrMagnitude).First();
        Assert.True(Vector3.Dot(def.spriteCoverArrow.transform.up, nearest.normalized) > 0.98f);   // set at the last physics step
    }

    [Fact]
    public void ADragBackAimsAndItsReleaseThrowsTheArc()
    {
        Load();
        EngineHost.Run(3f);
        FootballQB qb = game.activeAimer;
        Vector3 start = Camera.main.WorldToScreenPoint(qb.transform.position);
        EngineHost.TouchDown(start);
        EngineHost.Step();
        EngineHost.TouchMove(Camera.main.WorldToScreenPoint(qb.transform.position + new Vector3(0f, 0f, -5.5f)));
        EngineHost.Step();
        Assert.True(qb.aimLine.enabled);
        Assert.Equal(26.5f, qb.aimLineTip.position.z, 2);

        EngineHost.TouchUp();
        EngineHost.Step();
        EngineHost.Step();
        Assert.False(qb.aimLine.enabled);
        Assert.Equal(Football.State.Flying, game.activeBall.state);
        EngineHost.Run(0.6f);
        Assert.True(game.activeBall.transform.position.y > 10f);
        EngineHost.Run(1f);
        Assert.Equal(26.5f, game.activeBall.transform.position.z, 2);
        Assert.Equal(0f, game.activeBall.transform.position.y, 2);
    }

    [Theory]
    [InlineData(-26.85f, 11.8f, "Score: 11", "Score Delta: +11", State.PostPlayHit)]
    [InlineData(-12f, 9f, "Score: -30", "Callout: INTERCEPTED", State.PostPlayMiss)]
    [InlineData(0f, 6f, "Score: 0", "Callout: INCOMPLETE", State.PostPlayMiss)]
    public void AThrowIsCaughtInterceptedOrDropped(float x, float z, string score, string callout, State after)
    {
        Load();
        EngineHost.Run(6f);   // the left receiver's out route has ended at the sideline
        Throw(new Vector3(x, 0f, z));
        for (int i = 0; i < 600 && game.activeBall.state == Football.State.Flying; i++)
            EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(after, game.state);
        Assert.Contains("text " + score + "\n", Screen());
        Assert.Contains("text " + callout + "\n", Screen());
    }

    [Fact]
    public void ACatchMovesTheLineAndTheNextPlayShowsTheDowns()
    {
        Load();
        Throw(new Vector3(0f, 0f, 6f));   // before the snap: nothing is thrown
        Assert.Equal(Football.State.Resting, game.activeBall.state);
        EngineHost.Run(6f);
        Throw(new Vector3(-26.85f, 0f, 11.8f));
        EngineHost.Run(4f);
        Assert.Equal(State.PlaySelect, game.state);
        Assert.Equal(11.8f, game.activeAimer.transform.position.z, 3);
        Assert.Equal(new Vector3(0f, 0f, 21f), FootballField.instance.lineToGain.transform.position);
        Assert.Contains("text Down: 1st", Screen());
        Assert.Contains("text To Go: 10", Screen());
        EngineHost.Run(2f);   // the next snap: the QB throws again
        Throw(new Vector3(0f, 0f, 30f));
        Assert.Equal(Football.State.Flying, game.activeBall.state);
    }

    [Fact]
    public void SaveOutsideAMatchStartsANewGame()
    {
        Load();
        Catch(30f);
        Play.Commands.Click("Save");
        Assert.Equal(State.PlaySelect, game.state);
        Assert.Contains("text Score: 0\n", Screen());
        Assert.Equal(1f, game.activeAimer.transform.position.z);
    }

    [Fact]
    public void SaveInAMatchReportsTheScore()
    {
        Load(true);
        SkillzCrossPlatform.LaunchSkillz(null);
        Catch(13.4f);
        SaveReports(12f);
    }

    [Fact]
    public void ExitLoadsTheHomeScene()
    {
        Load();
        ExitLoadsHome();
    }

    // ---- rules ----

    /// <summary>From the first line (1, to gain 11): yards score, the line moves, the downs follow.</summary>
    [Theory]
    [InlineData(8f, 7f, 2, 8, 11)]     // short of the line to gain
    [InlineData(11f, 10f, 1, 11, 21)]  // first down exactly at the line to gain
    [InlineData(10.9f, 9.9f, 2, 10, 11)]
    [InlineData(-4f, -1f, 2, 0, 11)]   // caught behind the goal line: the spot stops at 0
    [InlineData(100f, 169f, 1, 1, 11)] // touchdown: 99 yards and 70
    public void CatchesScoreYardsAndSetTheDowns(float z, float score, int down, int los, int toMake)
    {
        Load();
        Catch(z);
        EngineHost.Run(1.1f);
        Assert.Equal(score, game.game.score, 3);
        Assert.Equal(new[] { down, los, toMake }, new[] { game.game.down, game.game.lineOfScrim, game.game.lineToMake });
    }

    [Fact]
    public void OnAFieldTwiceAsDeepTheLinesAndTheQBStandAtTheYardsInWorldUnits()
    {
        Load();
        FootballField.instance.fieldDepthScale = 2f;
        Catch(22f);   // 11 yards: a first down
        EngineHost.Run(1.1f);
        Assert.Equal(new[] { 1, 11, 21 }, new[] { game.game.down, game.game.lineOfScrim, game.game.lineToMake });
        Assert.Equal(22f, game.activeAimer.transform.position.z, 3);
        Assert.Equal(22f, FootballField.instance.lineOfScrimmage.transform.position.z, 3);
        Assert.Equal(42f, FootballField.instance.lineToGain.transform.position.z, 3);
    }

    [Fact]
    public void AfterFourthDownANewDriveStarts()
    {
        Load();
        Catch(30f);
        for (int i = 0; i < 3; i++)
            game.ballDropped(game.activeBall);
        Assert.Equal(new[] { 4, 30, 40 }, new[] { game.game.down, game.game.lineOfScrim, game.game.lineToMake });
        game.ballDropped(game.activeBall);
        Assert.Equal(new[] { 1, 1, 11 }, new[] { game.game.down, game.game.lineOfScrim, game.game.lineToMake });
        Assert.Equal(1f, game.activeAimer.transform.position.z);
        Assert.Equal(29f, game.game.score);
    }

    [Fact]
    public void AnInterceptionTakes30AndStartsANewDrive()
    {
        Load();
        Catch(30f);
        game.ballIntercepted(game.activeBall, game.activeDefenders[0]);
        Assert.Equal(-1f, game.game.score);
        Assert.Equal(new[] { 1, 1, 11 }, new[] { game.game.down, game.game.lineOfScrim, game.game.lineToMake });
    }

    /// <summary>
    /// A drag back of d world units aims forward: power (d - 1) / 9 clamped, reach 1 to 50 units
    /// ahead of the QB; a sideways drag aims to the other side. A release under 1 pixel cancels.
    /// </summary>
    [Theory]
    [InlineData(0f, -0.5f, 0f, 0f, 2f)]
    [InlineData(0f, -5.5f, 0.5f, 0f, 26.5f)]
    [InlineData(0f, -12f, 1f, 0f, 51f)]
    [InlineData(-3f, -4f, 4f / 9f, 13.67f, 19.22f)]
    public void TheDragSetsThePowerAndTheTarget(float dx, float dz, float power, float x, float z)
    {
        Load();
        EngineHost.Run(3f);
        FootballQB qb = game.activeAimer;
        Vector3 from = qb.transform.position;
        Play.Commands.Drag(Camera.main.WorldToScreenPoint(from), Camera.main.WorldToScreenPoint(from + new Vector3(dx, 0f, dz)), 0.3f);
        EngineHost.Step();
        Assert.Equal(power, qb.aimPower, 3);
        Assert.Equal(x, qb.aimTarget.x, 2);
        Assert.Equal(z, qb.aimTarget.z, 2);
        Assert.Equal(Football.State.Flying, game.activeBall.state);
    }

    [Fact]
    public void ATapOnTheQBCancelsTheAim()
    {
        Load();
        EngineHost.Run(3f);
        Play.Commands.Tap(Camera.main.WorldToScreenPoint(game.activeAimer.transform.position));
        EngineHost.Step();
        Assert.Equal(FootballQB.State.Ready, game.activeAimer.state);
        Assert.Equal(Football.State.Resting, game.activeBall.state);
    }

    /// <summary>
    /// From the line at z 1 and 15 to the side: straight ahead for the depth, then the turn leg
    /// runs to the sideline (|x| = 26.75) or the end zone (z = 100), whichever comes first; a leg
    /// back toward the line returns depth - 5 (at least 0.01); finishGo ends in the end zone.
    /// </summary>
    [Theory]
    [InlineData(Route.Out, true, 10f, -90f, false, 26.75f, 11f)]
    [InlineData(Route.Dig, false, 10f, 90f, false, 26.75f, 11f)]
    [InlineData(Route.GO, true, 8f, 0f, true, 15f, 100f)]
    [InlineData(Route.Curl, true, 12f, 160f, false, 12.45f, 6f)]
    [InlineData(Route.Curl, true, 3f, 160f, false, 15f, 3.99f)]
    [InlineData(Route.Post, true, 11f, 30f, false, -26.75f, 84.31f)]
    [InlineData(Route.Corner, false, 11f, -30f, true, -26.75f, 100f)]
    public void RoutesStopAtTheSidelineOrTheEndZone(Route id, bool right, float depth, float turn, bool finishGo, float x, float z)
    {
        Load();
        FootballRoute.instance.allRoutes[(int)id] = new FootballRoute.RouteDetail { depth = new Vector2(depth, depth), turn = turn, finishGo = finishGo, startWidth = 15f };
        FootballReceiver wr = game.activeRunners[0];
        wr.setLineOfScrimmage(new Vector3(0f, 0f, 1f), true);
        wr.setRoute(id, right);
        Vector3[] points = (Vector3[])typeof(FootballReceiver).GetField("routePoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wr);
        Assert.Equal(x, points[31].x, 2);
        Assert.Equal(z, points[31].z, 2);
    }
}
