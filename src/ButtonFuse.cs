/*
 * Drives a countdown bar. startFuse loads time with timeMax plus a delay, and Update then
 * subtracts frame time while the fuse is flowing and not paused. The foreground image's right
 * anchor follows the remaining fraction. When time reaches zero the fuse stops flowing and the
 * stored callback runs once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFuse : MonoBehaviour
{
    public float timeMax = 4f;
    public float timeDelayDefault = 2f;

    public float time;
    public bool timeFlowing;
    public bool timePaused = false;
    public Image fuseFG, fuseBG;

    private System.Action onDone;

    public void startFuse(float delay = 0f, System.Action actionOnDone = null)
    {
        timeFlowing = true;
        // A delay of zero or less falls back to timeDelayDefault. With the defaults time starts at
        // 6, and because the fraction is clamped the bar stays full for the first 2 seconds.
        if (delay > 0)
            time = timeMax + delay;
        else
            time = timeMax + timeDelayDefault;

        onDone = actionOnDone;

        fuseFG.gameObject.SetActive(true);
        fuseBG.gameObject.SetActive(true);
        updateFuseGraphic(1f);
    }

    public void stopFuse()
    {
        timeFlowing = false;
    }

    public void reset()
    {
        // Only raises time, so a fuse still inside its delay keeps that delay.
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

    // Use this for initialization
    void Awake()
    {
        fuseFG.gameObject.SetActive(false);
        fuseBG.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!timeFlowing || timePaused) return;

        updateFuse();
    }

    private void updateFuse()
    {
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            timeFlowing = false;
            if (onDone != null)
                onDone();
        }

        updateFuseGraphic(Mathf.Clamp01(time / timeMax));
    }

    private void updateFuseGraphic(float pct)
    {
        RectTransform rt = fuseFG.rectTransform;
        // Moving the right anchor sets the width, and zeroing offsetMax puts the right edge
        // exactly on that anchor.
        rt.anchorMax = new Vector2(pct, rt.anchorMax.y);
        rt.offsetMax = Vector2.zero;
    }

}
