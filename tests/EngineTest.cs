using UnityEngine;
using Xunit;

/// <summary>
/// Base of tests that drive the engine stand-in: each test starts from a fresh world, and the game's
/// process-wide clocks and flags start as in a fresh run of the program.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        EngineHost.Reset();
        TimeModel.Instance.unpause(TimeModel.Channel.All);
        TimeModel.Instance.setScale(TimeModel.Channel.All, 1f);
        GameSession.appInForeground = true;
    }

    /// <summary>Save in a match: the match reports the score.</summary>
    protected static void SaveReports(float score)
    {
        Play.Commands.Click("Save");
        EngineHost.Run(0.5f);
        Assert.Equal(score, SkillzSandbox.LastReportedScore);
    }

    /// <summary>Exit: the home scene loads.</summary>
    protected static void ExitLoadsHome()
    {
        Play.Commands.Click("Exit");
        EngineHost.Run(1f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }
}
