/*
 * Base countdown controller for timed games. While timeFlowing is set, Update calls updateTimer.
 * updateTimer drains a grace buffer of timeBufferMax seconds first, then counts timeNow down from
 * timeMax. At zero it calls the timeout hook and pauses both timer and input. OnApplicationPause
 * either pauses the timer, or, when allowTimePause is false, charges the wall-clock time spent
 * away against the buffer and then the clock. Input is gated by inputActive and an absolute
 * inputDelayTime.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TimedGameController : MonoBehaviour
{
    public EventSystem eventSystem;

    public float timeBufferMax = 2f;
    protected float timeBuffer = 2f;
    protected float timeNow;
    protected float timeMax = 300f;
    public bool allowTimePause = true;
    public float inputDelayTime;

    public bool inputAllowResume;
    public bool inputActive;
    public bool timeFlowing;

    public bool inputResumeOnForeground;
    public bool timeResumeOnForeground;

    public bool useRealTime;
    float lastPauseTime;

    public GameTimerView timerView;

    #region App State Changes

    protected virtual void appPaused()
    {
        // The shared GameSession.appInForeground flag keeps repeated pause events from being
        // handled twice.
        if (GameSession.appInForeground)
        {
            GameSession.appInForeground = false;

            // The input and timer states are saved so appResumed restarts only what was running.
            inputResumeOnForeground = inputActive;
            timeResumeOnForeground = timeFlowing;

            if (allowTimePause)
            {
                timerPause();
            }
            else
            {
                // The real-time stamp lets appResumed work out how long the app was away.
                lastPauseTime = Time.realtimeSinceStartup;
            }

            // pause input controls
            inputPause();
        }
    }

    protected virtual void appResumed()
    {
        if (!GameSession.appInForeground)
        {
            GameSession.appInForeground = true;

            if (allowTimePause)
            {
                if (timeResumeOnForeground)
                {
                    timerStart();
                }
            }
            else
            {
                float timePassed = Time.realtimeSinceStartup - lastPauseTime;
                if (timeBuffer > 0)
                {
                    timeBuffer -= timePassed;
                    if (timeBuffer < 0)
                    {
                        // For example, a buffer of 2 with 5 seconds away leaves -3, so timeNow
                        // loses 3. The negative buffer then lets normal countdown run.
                        timeNow += timeBuffer;
                    }
                }
                else
                {
                    timeNow -= timePassed;
                }
            }

            // resume input controls
            if (inputResumeOnForeground)
            {
                inputStart();
            }
        }
    }

    #endregion

    #region Input Control

    public bool isInputActive()
    {
        // inputDelayTime is a level time, so input turns on only once the clock reaches it.
        return (inputActive && Time.timeSinceLevelLoad >= inputDelayTime);
    }

    public virtual bool allowInputResume()
    {
        return inputAllowResume;
    }

    protected virtual void inputDelay(float time)
    {
        // Converts a relative delay into a level time: inputDelay(1.5) at 10 gives 11.5.
        inputDelayTime = time + Time.timeSinceLevelLoad;
    }

    protected virtual void inputPause(bool allowResume = true)
    {
        inputAllowResume = allowResume;
        inputActive = false;
    }

    protected virtual void inputStart()
    {
        inputDelayTime = 0f;

        inputActive = true;
        inputAllowResume = true;
    }

    #endregion

    #region Timer Control

    // timer pauses if time limit runs out!

    protected virtual void conditionalTimerPause()
    {
        // Stops the clock only when pausing is allowed.
        if (allowTimePause)
        {
            timeFlowing = false;
        }
    }

    protected virtual void timerPause()
    {
        timeFlowing = false;
    }

    protected virtual void timerStart()
    {
        timeFlowing = true;
    }

    protected virtual void setRoundTime(float newTimeMax)
    {
        timeMax = newTimeMax;
    }

    protected virtual void timerReset()
    {
        timeNow = timeMax;

        timeBuffer = timeBufferMax;

        if (timerView != null)
        {
            // This passes false where updateTimer passes true.
            timerView.setTimer(timeNow, timeMax, false);
        }

        inputDelayTime = 0f;
    }

    protected virtual void timeout()
    {
    }

    protected virtual bool canTimeout()
    {
        return true;
    }

    protected virtual void updateTimer()
    {
        if (timeFlowing)
        {
            if (timeBuffer > 0f)
            {
                timeBuffer -= Time.deltaTime;
                if (timeBuffer < 0f)
                {
                    timeNow += timeBuffer + Time.deltaTime;
                    timeBuffer = 0;
                }
            }

            if (timeBuffer <= 0f)
            {
                timeNow -= Time.deltaTime;

                if (timeNow <= 0)
                {
                    // The clock is clamped so it never shows a negative time.
                    timeNow = 0;

                    // Subclasses can hold off a timeout by overriding canTimeout.
                    if (canTimeout())
                    {
                        timeout();
                        timerPause();
                        inputPause();
                    }
                }
            }
        }

        // update view
        if (timerView != null)
        {
            timerView.setTimer(timeNow, timeMax, true);
        }

    }

    private void Update()
    {
        // updateTimer, and so the view update, runs only while time is flowing.
        if (timeFlowing)
        {
            updateTimer();
        }
    }

    #endregion

    #region Special

    private void OnApplicationPause(bool status)
    {
        if (status)
        {
            appPaused();
        }
        else
        {
            appResumed();
        }
    }

    #endregion
}
