/*
 * Loads the Tower scene through the engine host and checks its round flow: the pre-game screen,
 * the states that accept a drag, what Save does inside and outside a match, and that Exit reaches
 * home. Every test calls Load first, which sets the game field that the assertions read.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = TowerGameController.State;

/// <summary>Tower through play's scene builder: the round's setup, drags, save and exit.</summary>
public class TowerTests : EngineTest
{
    private TowerGameController game;

    private void Load(bool skillz = false)
    {
        Play.Commands.Start(AppModel.GameConfig.CubeCube, skillz);
        // The home scene is registered with an empty builder so Exit has a scene to load.
        EngineHost.RegisterScene(AppModel.HomeScene, () => { });
        SceneManager.LoadScene("Tower");
        // LoadScene takes effect on the next frame, so one step is needed before instance is set.
        EngineHost.Step();
        game = TowerGameController.instance;
    }

    [Fact]
    public void TheRoundIsSetUp()
    {
        Load();
        EngineHost.Run(1f);
        Assert.Contains("text State: PreGame\n  text Clock: 0:00\n", Play.Commands.Screen());
        Assert.Equal(0f, game.game.score);
    }

    /// <summary>A drag reaches startDrag, which takes it (the input controller keeps it) only while Playing.</summary>
    [Theory]
    [InlineData(State.PreGame, false)]
    [InlineData(State.Playing, true)]
    [InlineData(State.PostGame, false)]
    public void DragsAreAcceptedOnlyWhilePlaying(State state, bool accepted)
    {
        Load();
        game.setState(state);
        EngineHost.TouchDown(new Vector2(540f, 960f));
        // Down and move are stepped separately so each lands in its own frame.
        EngineHost.Step();
        EngineHost.TouchMove(new Vector2(600f, 1100f));
        EngineHost.Step();
        DragDropInputController input = game.GetComponent<DragDropInputController>();
        // The private field is read by name, so renaming it makes GetField return null and the
        // test throws.
        Assert.Equal(accepted, (bool)typeof(DragDropInputController).GetField("dragActive", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(input));
    }

    [Fact]
    public void SaveOutsideAMatchStartsANewRound()
    {
        Load();
        game.setState(State.Playing);
        game.game.score = 7f;
        Play.Commands.Click("Save");
        Assert.Contains("text State: PreGame", Play.Commands.Screen());
        Assert.Equal(0f, game.game.score);
    }

    [Fact]
    public void SaveInAMatchReportsTheScore()
    {
        Load(true);
        SkillzCrossPlatform.LaunchSkillz(null);
        game.game.score = 12.5f;
        SaveReports(12f);
    }

    [Fact]
    public void ExitLoadsTheHomeScene()
    {
        Load();
        ExitLoadsHome();
    }
}
