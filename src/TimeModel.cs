/*
 * Tracks game time in separate channels, each with its own scale, pause flag and running totals,
 * so one part of the game can be paused or slowed while others continue. An outside caller
 * advances the lazily created singleton once per frame and once per fixed step. deltaTime and
 * fixedDeltaTime scale Unity's values per channel and return 0 while that channel is paused.
 * Background pause and resume remember which channels were already paused, so resuming leaves
 * those channels paused.
 */
using UnityEngine;

public class TimeModel
{
    private static TimeModel _instance;

    private float[] channelFixedTimeSinceLoad;
    private float[] channelTimeSinceLoad;
    private float[] channelTimeScale;
    private bool[] channelPaused;
    private bool[] channelResumeOnForeground;

    public enum Channel
    {
        All,
        Level,
        Player,
        UI,
        /// <summary>
        /// Max is the count that sizes every array. timeSinceLoad and fixedTimeSinceLoad return 0
        /// for it, while the other index-based methods need a value below it.
        /// </summary>
        Max
    }

    public static TimeModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimeModel();

                _instance.init();
            }
            return _instance;
        }
    }

    private void init()
    {
        channelFixedTimeSinceLoad = new float[(int)Channel.Max];
        channelTimeSinceLoad = new float[(int)Channel.Max];
        channelTimeScale = new float[(int)Channel.Max];
        channelPaused = new bool[(int)Channel.Max];
        channelResumeOnForeground = new bool[(int)Channel.Max];

        for (int i = 0; i < (int)Channel.Max; i++)
        {
            channelFixedTimeSinceLoad[i] = 0f;
            channelTimeSinceLoad[i] = 0f;
            // Each channel starts unpaused, at scale 1 and marked to resume on foreground.
            channelTimeScale[i] = 1f;
            channelPaused[i] = false;
            channelResumeOnForeground[i] = true;
        }
    }

    public void updateFixedCounter()
    {
        for (int i = 0; i < (int)Channel.Max; i++)
        {
            if (!channelPaused[i])
                channelFixedTimeSinceLoad[i] += Time.fixedDeltaTime * channelTimeScale[i];
        }

        // The counter starts at -1, so after the first fixed step getFixedFrameCount returns 0.
        lastFixedFrameUpdate++;
    }
    public int getFixedFrameCount()
    {
        return lastFixedFrameUpdate;
    }

    public void updateTimeSinceLoad()
    {
        // A frame is counted at most once even when both the updater and timeSinceLoad call this
        // in the same frame.
        if (lastFrameUpdate >= Time.frameCount) return;

        for (int i = 0; i < (int)Channel.Max; i++)
        {
            if (!channelPaused[i])
                channelTimeSinceLoad[i] += Time.deltaTime * channelTimeScale[i];
        }
        lastFrameUpdate = Time.frameCount;
    }

    public bool isPaused(Channel which)
    {
        if (which == Channel.All)
        {
            // all channels must be paused to be paused
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                if (!channelPaused[i]) return false;
            }
            return true;
        }
        else
        {
            return channelPaused[(int)which];
        }
    }

    public void backgroundPause(Channel which)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                // A channel the game had already paused gets false here, so backgroundResume
                // leaves it paused. Example: with Player paused and UI running, background pause
                // then resume restores exactly that state.
                channelResumeOnForeground[i] = !channelPaused[i];
                channelPaused[i] = true;
            }
        }
        else
        {
            channelResumeOnForeground[(int)which] = !channelPaused[(int)which];
            channelPaused[(int)which] = true;
        }
    }

    public void backgroundResume(Channel which)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                // This writes every pause flag from the stored resume flags, so a pause or unpause
                // made after the last backgroundPause is overwritten.
                channelPaused[i] = !channelResumeOnForeground[i];
            }
        }
        else
        {
            channelPaused[(int)which] = !channelResumeOnForeground[(int)which];
        }
    }

    public void pause(Channel which)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                channelPaused[i] = true;
            }
        }
        else
        {
            channelPaused[(int)which] = true;
        }
    }

    public void unpause(Channel which)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                channelPaused[i] = false;
            }
        }
        else
        {
            channelPaused[(int)which] = false;
        }
    }

    public void setScale(Channel which, float newScale)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                channelTimeScale[i] = newScale;
            }
        }
        else
        {
            channelTimeScale[(int)which] = newScale;
        }
    }

    public float getScale(Channel which)
    {
        // getScale(All) always reports 1, even though setScale(All, x) writes every slot including
        // index 0.
        if (which == Channel.All) return 1f;

        return channelTimeScale[(int)which];
    }

    public float deltaTime(Channel which)
    {
        int ch = (int)which;
        // All is simply index 0 here, so its own pause flag and scale apply rather than the other
        // channels'.
        if (channelPaused[ch]) return 0f;
        return Time.deltaTime * channelTimeScale[ch];
    }

    public float fixedDeltaTime(Channel which)
    {
        int ch = (int)which;
        if (channelPaused[ch]) return 0f;
        return Time.fixedDeltaTime * channelTimeScale[ch];
    }

    public float timeSinceLoad(Channel which)
    {
        if (lastFrameUpdate < Time.frameCount)
        {
            // Brings the per-frame totals up to date first, so a read made before the updater's
            // Update this frame still includes this frame.
            updateTimeSinceLoad();
        }
        if ((int)which < (int)Channel.Max)
        {
            return channelTimeSinceLoad[(int)which];
        }
        return 0f;
    }

    public float fixedTimeSinceLoad(Channel which)
    {
        if (lastFrameUpdate < Time.frameCount)
        {
            // This refreshes the per-frame totals only; the fixed total grows only in
            // updateFixedCounter.
            updateTimeSinceLoad();
        }
        if ((int)which < (int)Channel.Max)
        {
            return channelFixedTimeSinceLoad[(int)which];
        }
        return 0f;
    }

    /// <summary>
    /// Clears the totals but not the frame counters, so getFixedFrameCount keeps rising across
    /// resets.
    /// </summary>
    public void resetTimeSinceLoad(Channel which)
    {
        if (which == Channel.All)
        {
            for (int i = 0; i < (int)Channel.Max; i++)
            {
                channelTimeSinceLoad[i] = 0f;
                channelFixedTimeSinceLoad[i] = 0f;
            }
        }
        else
        {
            channelTimeSinceLoad[(int)which] = 0f;
            channelFixedTimeSinceLoad[(int)which] = 0f;
        }
    }

    /// <summary>
    /// Starting at -1 lets the first updateTimeSinceLoad run on frame 0.
    /// </summary>
    private int lastFrameUpdate = -1;
    private int lastFixedFrameUpdate = -1;

}
