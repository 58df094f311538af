/*
 * Shows the frame rate in one of two modes chosen by showSamples. In sample mode, Start lays the
 * images out as equal-width bars, and each Update pushes the current rate into a queue that drives
 * the text and the bars' colors and heights. In indicator mode the bars' parent is hidden, and
 * each Update compares the current rate with Application.targetFrameRate to switch on one of three
 * indicator images. Layout and visibility are set only in Start, so changing showSamples later
 * does not redo them.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class fpsMonitor : MonoBehaviour
{
    /// <summary>
    /// Unknown is the starting value of lastLevel, so the first setIndicator call always applies a
    /// level.
    /// </summary>
    private enum IndicatorLevel
    {
        Unknown = 0,

        Good = 1, // green
        Warn = 2, // orange
        Danger = 3, // red
    }

    public Text fps;
    public GameObject parent;
    public Image[] images;
    public bool showSamples;

    // indicator mode - images to turn on/off and swap color
    public Image imgGood;
    public Image imgWarn;
    public Image imgDanger;

    private Queue<double> fpsSamples = new Queue<double>(30);
    private IndicatorLevel lastLevel;

    void setupMonitor()
    {
        fpsSamples = new Queue<double>(images.Length);
        float barWidth = 1.0f / images.Length;

        // Bars run from the right edge leftward: with 4 images, images[0] spans anchors 0.75 to 1
        // and images[3] spans 0 to 0.25, with offsets zeroed so each bar fills its slice exactly.
        float offset = 1.0f;
        foreach (Image img in images)
        {
            RectTransform r = (RectTransform)img.transform;
            r.anchorMin = new Vector2(offset - barWidth, 0.0f);
            r.anchorMax = new Vector2(offset, 1.0f);
            r.offsetMin = Vector3.zero;
            r.offsetMax = Vector3.zero;
            offset -= barWidth;
        }

        // show samples? indicators?
        if (!showSamples)
        {
            parent.SetActive(false);
        }
        else
        {
            imgGood.gameObject.SetActive(false);
            imgWarn.gameObject.SetActive(false);
            imgDanger.gameObject.SetActive(false);
        }
    }

    protected void updateSamples()
    {
        float dt = Time.deltaTime;
        // Instantaneous rate from this frame's duration; a 20 ms frame gives 50 fps.
        float frameRate = (float)(1.0d / dt);
        // Keeps a rolling window of the last 30 frames, or of one frame per bar when there are
        // fewer bars.
        if (fpsSamples.Count >= Mathf.Min(30, images.Length))
        {
            fpsSamples.Dequeue();
        }
        fpsSamples.Enqueue(frameRate);

        float avgAll = 0.0f;
        foreach (double d in fpsSamples)
        {
            avgAll += (float)d;
        }
        avgAll /= fpsSamples.Count;

        Color green = Colors.green();
        Color orange = Colors.orange();
        Color red = Colors.red();

        // The text shows the window average, but its color follows only this frame's rounded rate:
        // 59 and up is green, 30 and up is orange, anything lower is red.
        int roundedRate = Mathf.RoundToInt(frameRate);
        if (roundedRate >= 59)
        {
            fps.color = green;
        }
        else if (roundedRate >= 30)
        {
            fps.color = orange;
        }
        else
        {
            fps.color = red;
        }

        fps.text = Formatter.commaSep(Mathf.RoundToInt(avgAll));

        // update bars
        int i = 0;
        // Samples are walked oldest first, so the oldest sits in the rightmost bar and the newest
        // in the leftmost filled one.
        foreach (double d in fpsSamples)
        {
            float sample = (float)d;
            RectTransform r = (RectTransform)images[i].transform;
            if (sample >= 59)
            {
                images[i].color = green;
            }
            else if (sample >= 30)
            {
                images[i].color = orange;
            }
            else
            {
                images[i].color = red;
            }

            // Height is the rate over 60: 45 fps fills three quarters of the bar, and rates above
            // 60 reach past the top.
            r.anchorMax = new Vector2(r.anchorMax.x, sample / 60.0f);

            i += 1;
        }
        // set to zero the rest if we don't have enough samples to fill the queue yet
        for (int j = i; j < images.Length; j++)
        {
            // With 40 images the window stays at 30, so bars 30 through 39 always stay at zero
            // height.
            RectTransform r = (RectTransform)images[j].transform;
            r.anchorMax = new Vector2(r.anchorMax.x, 0.0f);
        }
    }

    void setIndicator(IndicatorLevel newLevel)
    {
        // Because of this early return, the images and the text color change only when the level
        // changes.
        if (lastLevel == newLevel)
        {
            return;
        }
        lastLevel = newLevel;

        switch (lastLevel)
        {
            case IndicatorLevel.Good:
                imgGood.gameObject.SetActive(true);
                imgWarn.gameObject.SetActive(false);
                imgDanger.gameObject.SetActive(false);
                 fps.color = Colors.green();
                break;
            case IndicatorLevel.Warn:
                imgGood.gameObject.SetActive(false);
                imgWarn.gameObject.SetActive(true);
                imgDanger.gameObject.SetActive(false);
                 fps.color = Colors.orange();
                break;
            case IndicatorLevel.Danger:
            default:
                imgGood.gameObject.SetActive(false);
                imgWarn.gameObject.SetActive(false);
                imgDanger.gameObject.SetActive(true);
                 fps.color = Colors.red();
                break;
        }
    }

    protected void updateIndicator()
    {
        int target = Application.targetFrameRate;
        float dt = Time.deltaTime;
        float frameRate = (1.0f / dt);
        float roundedRate = Mathf.RoundToInt(frameRate);
        fps.text = roundedRate.ToString();

        // Thresholds are relative to the target: with a target of 60, a rate of 58 or more is
        // Good, 55 to 57 is Warn, and anything below 55 is Danger.
        if (roundedRate >= target - 2)
        {
            setIndicator(IndicatorLevel.Good);
        }
        else if (roundedRate >= target - 5)
        {
            setIndicator(IndicatorLevel.Warn);
        }
        else
        {
            setIndicator(IndicatorLevel.Danger);
        }
    }

    void Start()
    {
        setupMonitor();
    }

    void Update()
    {
        if (showSamples)
        {
            updateSamples();
        }
        else
        {
            updateIndicator();
        }
    }
}
