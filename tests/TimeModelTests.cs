/*
 * Checks TimeModel's per-channel clocks as a TimeModelUpdater in a loaded scene advances them
 * every frame. TimeModel is a shared singleton, so the constructor first unpauses all channels at
 * scale 1, loads the clock scene so the updater's Awake zeroes the clocks, and unpauses again. The
 * tests cover pausing, scale multiplied by Time.timeScale, All acting on every channel, and
 * background pause and resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Ch = TimeModel.Channel;

/// <summary>TimeModel's channels, advanced by a TimeModelUpdater in a scene as the frames run.</summary>
public class TimeModelTests : EngineTest
{
    private readonly TimeModel tm = TimeModel.Instance;

    public TimeModelTests()
    {
        // Clears pauses and scales that earlier tests may have left on the singleton.
        tm.unpause(Ch.All);
        tm.setScale(Ch.All, 1f);
        EngineHost.RegisterScene("clock", () => new GameObject("clock").AddComponent<TimeModelUpdater>());
        EngineHost.Run(0.5f);
        tm.pause(Ch.All);
        SceneManager.LoadScene("clock");   // the updater's Awake zeroes every clock
        Assert.Equal(0f, tm.timeSinceLoad(Ch.Level));
        tm.unpause(Ch.All);
    }

    [Fact]
    public void ChannelsFollowFramesUntilPaused()
    {
        EngineHost.Run(1f);
        tm.pause(Ch.Player);
        Assert.Equal(0f, tm.deltaTime(Ch.Player));
        Assert.Equal(Time.deltaTime, tm.deltaTime(Ch.Level));
        EngineHost.Run(1f);
        // Level ran the full 2 s, while Player stopped after the first second; fixed time is
        // checked only to one decimal place.
        Assert.Equal(2f, tm.timeSinceLoad(Ch.Level), 3);
        Assert.Equal(1f, tm.timeSinceLoad(Ch.Player), 3);
        Assert.Equal(2f, tm.fixedTimeSinceLoad(Ch.UI), 1);
        Assert.Equal(1f, tm.fixedTimeSinceLoad(Ch.Player), 1);
    }

    [Fact]
    public void ScaleMultipliesEngineTimeScale()
    {
        // Scale 2 times engine scale 0.5 gives Level one second per second of run, while UI at
        // scale 1 gets 0.5.
        tm.setScale(Ch.Level, 2f);
        Time.timeScale = 0.5f;
        float level = tm.timeSinceLoad(Ch.Level), ui = tm.timeSinceLoad(Ch.UI);
        EngineHost.Run(1f);
        Assert.Equal(1f, tm.timeSinceLoad(Ch.Level) - level, 3);
        Assert.Equal(0.5f, tm.timeSinceLoad(Ch.UI) - ui, 3);
        // Because 2 × 0.5 is 1, Level's deltaTime equals the host frame time.
        Assert.Equal(EngineHost.FrameTime, tm.deltaTime(Ch.Level), 5);
    }

    [Fact]
    public void AllCoversEveryChannel()
    {
        // Setting All sets each channel, so UI reads 3 while getScale(All) still reads 1.
        tm.setScale(Ch.All, 3f);
        Assert.Equal(1f, tm.getScale(Ch.All));
        Assert.Equal(3f, tm.getScale(Ch.UI));
        tm.pause(Ch.All);
        Assert.True(tm.isPaused(Ch.All));
        tm.unpause(Ch.Level);
        // isPaused(All) is true only while every channel is paused, so unpausing Level alone makes
        // it false.
        Assert.False(tm.isPaused(Ch.All));
        float player = tm.timeSinceLoad(Ch.Player);
        EngineHost.Run(1f);
        // One second at scale 3 gives Level 3 s, while the still-paused Player keeps its earlier
        // value.
        Assert.Equal(3f, tm.timeSinceLoad(Ch.Level), 3);
        Assert.Equal(player, tm.timeSinceLoad(Ch.Player));
    }

    [Fact]
    public void BackgroundResumeRestartsOnlyWhatRan()
    {
        // UI is paused by hand before the background pause, so the resume must leave it paused and
        // restart only Level.
        tm.pause(Ch.UI);
        tm.backgroundPause(Ch.All);
        Assert.True(tm.isPaused(Ch.Level));
        tm.backgroundResume(Ch.All);
        Assert.False(tm.isPaused(Ch.Level));
        Assert.True(tm.isPaused(Ch.UI));
        tm.backgroundPause(Ch.All);
        tm.backgroundPause(Ch.All);   // a second pause records every channel as stopped
        tm.backgroundResume(Ch.All);
        // The second pause recorded Level as stopped, so Level stays paused after the resume.
        Assert.True(tm.isPaused(Ch.Level));
    }
}
