using UnityEngine;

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
}
