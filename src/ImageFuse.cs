/*
 * Countdown shown through an Image's fillAmount and run in a coroutine. startFuse sets the
 * duration, adds the delay on top and shows fuseParent, then restarts the coroutine. The coroutine
 * subtracts frame time while the fuse is unpaused and flowing, and calls the callback once time
 * reaches zero. With burnDown false the fill grows from empty instead of shrinking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageFuse : MonoBehaviour
{
    public float timeMax = 4f;
    public float timeDelayDefault;
    public bool burnDown = true;

    public float time;
    public bool timeFlowing;
    public bool timePaused = false;

    public Image fuseImage;
    public GameObject fuseParent;

    private System.Action onDone;

    public void startFuse(System.Action actionOnDone = null)
    {
        startFuse(timeMax, timeDelayDefault, actionOnDone);
    }
    public void startFuse(float duration, float delay, System.Action actionOnDone)
    {
        timeMax = duration;
        time = timeMax + delay;

        onDone = actionOnDone;

        fuseParent.Activate();

        updateFuseGraphic(1f);
        // Stopping earlier coroutines keeps a restart from running two countdowns on the same time
        // value.
        StopAllCoroutines();
        StartCoroutine(updateFuse());
    }

    public void stop(bool resetTime = true)
    {
        timeFlowing = false;
        StopAllCoroutines();
        if(resetTime)
            reset();
    }

    public void reset()
    {
        if (time < timeMax) time = timeMax;
    }

    public void pause()
    {
        timePaused = true;
    }

    public void resume()
    {
        timePaused = false;
    }

    private IEnumerator updateFuse()
    {
        timeFlowing = true;

        while (time > 0)
        {
            if (!timePaused && timeFlowing)
                time -= Time.deltaTime;

            updateFuseGraphic(Mathf.Clamp01(time / timeMax));

            yield return null;
        }
        // stop ends the coroutine before this point, so a stopped fuse never calls onDone.
        if (onDone != null)
            onDone();
    }

    private void updateFuseGraphic(float pct)
    {
        if (burnDown)
            fuseImage.fillAmount = pct;
        else
            fuseImage.fillAmount = 1f - pct;
    }

}
