/*
 * Runs a game HUD's timer, score counter and round label, and spawns pooled pop-up labels that
 * coroutines animate. setTimer formats the clock and tints it by the fraction of time left. On
 * animated calls it compares against the previous time and fires minute and second warnings as
 * sound, a delegate callback and a sliding banner. Score changes set currentScore at once, while
 * startCollecting and Update count displayScore toward collectTarget at a speed taken from the
 * gap, and a delta label flies toward the score. Info, time, bonus and sprite pop-ups queue on
 * lastInfoEffectTime and score-delta labels queue on lastEffectTime, so they follow one another
 * instead of overlapping.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using JetBrains.Annotations;

/// <summary>
/// Most pop-ups are parented to this object's grandparent (transform.parent.parent). The timer,
/// score and timeBG references are used without null checks, so they must be assigned.
/// </summary>
public class GameTimerView : MonoBehaviour {
    //-------------------------------------------------------------------------
    public TimerAudioModel audioModel;

    /// <summary>
    /// Text that updatePointer fills with the current pointer position and the three static
    /// positions below.
    /// </summary>
    public Text  pointer;
    /// <summary>
    /// Static, so every instance shares one value. The shown code only reads these three, in
    /// updatePointer.
    /// </summary>
    public static Vector3 lastTouchPos  = Vector3.zero;
    public static Vector3 lastOffsetPos = Vector3.zero;
    public static Vector3 lastDragPos   = Vector3.zero;

    //-------------------------------------------------------------------------
    public Text  timer;
    /// <summary>
    /// Optional: every write to timeIcon is null-checked, while timer and timeBG are written
    /// directly.
    /// </summary>
    public Image timeIcon;
    public Image timeBG;

    /// <summary>
    /// The score Text is written directly by SetScoreText, the counting tints and setColors.
    /// scoreIcon is null-checked, scoreBG is not.
    /// </summary>
    public Text score;
    public Image scoreIcon;
    public Image scoreBG;
    /// <summary>
    /// Pooled label used for score deltas in spawnDeltaEffect and also for the sliding time banner
    /// in spawnTimeEffect.
    /// </summary>
    public GameObject scoreAddPrefab;

    /// <summary>
    /// Pooled bonus pop-up. spawnBonusEffect writes the amount into its first Text child and the
    /// combo or streak sprite into its first Image child.
    /// </summary>
    public GameObject bonusAddPrefab;
    
    /// <summary>
    /// Default is a placeholder that spawnDeltaEffect replaces with scoreStyleDefault. Each other
    /// value selects one animateDeltaEffect method.
    /// </summary>
    public enum ScoreDeltaStyle
    {
        Default,
        Static,
        FlyToScore,
        FloatUp,
        FloatThenFly,
        FlyToMid,
        FlyToScore3D,
        FlyToScoreDelayed
    };
    /// <summary>
    /// Used whenever a caller passes Default. If this field is itself Default, the switch falls
    /// through to FlyToScore.
    /// </summary>
    public ScoreDeltaStyle scoreStyleDefault = ScoreDeltaStyle.FlyToScore;

    /// <summary>
    /// Gates the banner for every timed warning, the 30 s and 10 s ones included, and the minutes
    /// sound when more than one minute was left. The one-minute, 30 s and 10 s sounds play
    /// regardless.
    /// </summary>
    public bool showMinuteWarnings = true;

    /// <summary>
    /// colorScoreCounting tints the score green or light red while it counts. colorStage and
    /// colorTimer switch on the tints applied in setStage and setTimer.
    /// </summary>
    public bool colorScoreCounting = true;
    public bool colorStage = true;
    public bool colorTimer = true;
    /// <summary>
    /// Used only when customScoreColors is set. Otherwise spawnScoreDeltaEffect uses Colors.green
    /// and Colors.redLt.
    /// </summary>
    public Color colorScoreAdd    = Colors.green();
    public Color colorScoreRemove = Colors.red();

    //-------------------------------------------------------------------------
    private float collectionRate = 50f;
    /// <summary>
    /// Bounds for the counting speed, in points per second. startCollecting sets collectionRate
    /// between them from the gap still to count.
    /// </summary>
    private static float collectionRateMin = 50f;
    private static float collectionRateMax = 2000f;
    /// <summary>
    /// Minimum spacing in seconds between score-delta labels. spawnDeltaEffect delays a label that
    /// comes sooner than this.
    /// </summary>
    public float minEffectTime = 0.15f;
    /// <summary>
    /// Minimum spacing in seconds for info, time, bonus and sprite pop-ups. All four measure it
    /// against the shared lastInfoEffectTime.
    /// </summary>
    protected static float minInfoEffectTime = 1.333f;

    /// <summary>
    /// Shared tuning for the delta labels: scale between scoreScaleMin and scoreScaleMax, fade in
    /// over scoreFadeTime, travel over scoreAnimTime.
    /// </summary>
    public Anims.Modes scoreScaleMode  = Anims.Modes.EaseOut;
    public float       scoreScaleMin   = 1.0f;
    public float       scoreScaleMax   = 3.0f;
    public float       scoreFadeTime   = 0.3f;
    public float       scoreScaleTime  = 1.0f;
    public float       scoreAnimTime   = 1.0f;
    /// <summary>
    /// Extra wait before FloatThenFly starts moving, so the label first grows and fades in where it
    /// appeared.
    /// </summary>
    public float       scoreAnimFloatDelay = 0.3f;
    /// <summary>
    /// Multiplies every sideways offset in the fly styles. A negative value mirrors both the
    /// landing point and the slide-back direction.
    /// </summary>
    public float       scoreOffsetSide = 1.0f;

    /// <summary>
    /// Rise distance for FloatUp, picked at random between these two values.
    /// </summary>
    public float       scoreFloatDistMin = 100f;
    public float       scoreFloatDistMax = 200f;

    /// <summary>
    /// Random ranges for the first hop of FlyToScoreDelayed, with x as the low end and y as the
    /// high end. By default the hop is -50 to 50 sideways and 75 to 125 up from the start point.
    /// </summary>
    public Vector2     scoreFloatSide = new Vector2(-50f, 50f);
    public Vector2     scoreFloatVert = new Vector2(75f, 125f);
    public Anims.Modes scoreFloatMode = Anims.Modes.EaseOut;

    private static float scoreAnimSlideTime = 0.5f;
    /// <summary>
    /// Random sideways distance added past the landing point near the score. FlyToMid always uses
    /// the minimum.
    /// </summary>
    private static float scoreSideOffsetMin = 75f;
    private static float scoreSideOffsetMax = 120f;

    //-------------------------------------------------------------------------
    private static float timeScaleMax = 1.5f;

    /// <summary>
    /// The banner's start and end x are this multiple of its own screen width. The y position is
    /// clockAnimOffsetY times the parent height plus clockAnimOffsetYPos.
    /// </summary>
    public float clockAnimDist    = 1.5f;
    public float clockAnimOffsetY = -0.25f;
    public float clockAnimOffsetYPos = 0.0f;

    /// <summary>
    /// Banner timing: slide in over clockAnimTimeIn, hold for clockAnimDelay, then slide out over
    /// clockAnimTimeOut.
    /// </summary>
    private static float clockAnimTimeIn    = 1.0f;
    private static float clockAnimTimeOut   = 0.5f;
    private static float clockAnimDelay     = 0.5f;
    private static float clockAnimScaleMin  = 0.75f;
    private static float clockAnimScaleMax  = 1.5f;

    /// <summary>
    /// Time since level load at which the next queued pop-up may start. These can run ahead of the
    /// clock while pop-ups are waiting.
    /// </summary>
    public float lastInfoEffectTime = 0.0f;
    public float lastEffectTime     = 0.0f;

    //-------------------------------------------------------------------------
    private static float infoAnimTimeIn    = 1.0f;
    private static float infoAnimTimeOut   = 0.5f;
    private static float infoAnimDelay     = 0.667f;
    /// <summary>
    /// Info banners start and end this many of their own widths to either side of centre.
    /// </summary>
    private static float infoAnimDist      = 1.5f;
    public float infoAnimScaleMin  = 0.75f;
    public float infoAnimScaleMax  = 1.5f;
    public float infoAnimOffsetY   = -0.333f;
    public float infoAnimOffsetYPos = 0.0f;

    /// <summary>
    /// Vertical placement of the bonus and sprite pop-ups, computed the same way as the info and
    /// clock banners.
    /// </summary>
    public float bonusAnimOffsetY   = -0.333f;
    public float bonusAnimOffsetYPos = 0.0f;

    /// <summary>
    /// Optional listener that warnTime notifies about each timed warning. Set through setDelegate.
    /// </summary>
    private ITimerViewDelegate timeDelegate;

    //-------------------------------------------------------------------------
    public GameObject infoPrefab;
    /// <summary>
    /// Time passed to the previous setTimer call. A minute or second boundary counts as crossed
    /// only relative to this value.
    /// </summary>
    private float lastTime = 0.0f;


    //-------------------------------------------------------------------------
    private static float bonusAnimTimeIn    = 1.0f;
    private static float bonusAnimTimeOut   = 0.5f;
    private static float bonusAnimDelay     = 0.5f;
    /// <summary>
    /// Bonus and sprite pop-ups start and end two of their own widths to either side of centre.
    /// </summary>
    private static float bonusAnimDist      = 2.0f;
    public float bonusAnimScaleMin  = 1.0f;
    public float bonusAnimScaleMax  = 1.5f;

    /// <summary>
    /// Icons for spawnBonusEffect, indexed by bonusIndex clamped to the array bounds. comboSprites
    /// is used when combo is true, streakSprites otherwise.
    /// </summary>
    public Sprite[] comboSprites;
    public Sprite[] streakSprites;

    //-------------------------------------------------------------------------
    public GameObject outOfMovesPrefab;
    /// <summary>
    /// Full-screen end-of-game pop-ups, parented under fxParent. warmup pre-creates the first three
    /// only when they are assigned.
    /// </summary>
    public GameObject timesUpPrefab;
    public GameObject warnSecsPrefab;
    public GameObject gameCompletePrefab;

    /// <summary>
    /// Read only by updateTimeBonus, which null-checks timeBonusValue.
    /// </summary>
    public Text   timeBonusLabel;
    public Text   timeBonusValue;

    //-------------------------------------------------------------------------
    public bool showStages;
    /// <summary>
    /// Turns on the 3, 2, 1 countdown pop-ups in the final seconds.
    /// </summary>
    public bool showSecondWarnings;

    public Text   stageLabel;
    public Image  stageIcon;
    public Image  stageBG;

    /// <summary>
    /// Holds the last value passed to setStage or setRound. setStage takes its delta from it.
    /// </summary>
    public int    stagesDone;
    /// <summary>
    /// Total number of rounds. Used to turn a stage or round value into the round number that is
    /// shown.
    /// </summary>
    public int    stagesMax;

    //-------------------------------------------------------------------------
    protected PrefabPool prefabPool;

    /// <summary>
    /// cameraUI measures pop-up screen rects and casts the ray for FlyToScore3D. camera3D projects
    /// the world point that FlyToScore3D starts from.
    /// </summary>
    public Camera cameraUI;
    public Camera camera3D;
    /// <summary>
    /// Parent for the end-of-game pop-ups. The other pop-ups go under this object's grandparent
    /// instead.
    /// </summary>
    public Transform fxParent;

    /// <summary>
    /// Number of instances warmup creates ahead of time for each pooled label prefab.
    /// </summary>
    public int poolSizeInfo     = 8;
    public int poolSizeBonusAdd = 8;
    public int poolSizeScoreAdd = 32;

    /// <summary>
    /// Chooses between the inspector colours colorScoreAdd and colorScoreRemove and the fixed green
    /// and light red for delta labels.
    /// </summary>
    public bool customScoreColors;

    //-------------------------------------------------------------------------
    private void Awake()
    {
        // warmup also creates the pool if it is missing, so whichever of the two runs first, a
        // single pool is made and kept.
        if (prefabPool == null)
            prefabPool = new PrefabPool(transform);
    }

    //-------------------------------------------------------------------------
    public void setDelegate(ITimerViewDelegate del)
    {
        timeDelegate = del;
    }

    //-------------------------------------------------------------------------
    public void clearTimer()
    {
        // Only the text changes. lastTime is kept, so the next animated setTimer still compares
        // against the old value.
        timer.text = "-";
    }

    //-------------------------------------------------------------------------
    public virtual void updateTimeBonus(float bonus)
    {
        if (timeBonusValue != null)
        {
            // Values under one point show a dash. For example, 0.6 shows "-", while 1234.4 rounds
            // to 1234 before formatting.
            if (bonus < 1.0)
                timeBonusValue.text = "-";
            else
                timeBonusValue.text = Formatter.commaSep(Mathf.RoundToInt(bonus));
        }
    }
        
    //-------------------------------------------------------------------------
    public virtual void warmup()
    {
        if (prefabPool == null)
            prefabPool = new PrefabPool(transform);

        // Pre-creates the pooled labels so the first effects in play do not have to instantiate
        // them.
        prefabPool.warmup(infoPrefab, poolSizeInfo);
        prefabPool.warmup(scoreAddPrefab, poolSizeScoreAdd);
        prefabPool.warmup(bonusAddPrefab, poolSizeBonusAdd);

        // The one-off prefabs are optional and are warmed with a single instance each, only when
        // they are assigned.
        if (outOfMovesPrefab != null)
            prefabPool.warmup(outOfMovesPrefab, 1);

        if (timesUpPrefab != null)
            prefabPool.warmup(timesUpPrefab, 1);

        if (warnSecsPrefab != null)
            prefabPool.warmup(warnSecsPrefab, 1);
    }

    //-------------------------------------------------------------------------
    public void setTimer(float time, float timeMax, bool animated=false)
    {
        // do the time
        float m  = Mathf.FloorToInt(time / 60.0f);
        // m is the whole minutes and s the seconds including the fraction: 75.4 gives m 1 and s
        // 15.4, which displays as 1:15.
        float s = time - (m * 60);

        // Warnings fire only on animated calls. A seconds warning needs the floored second to be
        // exactly 30 or 10, so going straight from 31.2 to 29.8 shows none.
        if (animated) {
            bool animate = false;

            // A time of zero or less raises no warning.
            if (time > 0.0)
            {
                string message = string.Empty;
                int lastMin = Mathf.FloorToInt(lastTime / 60.0f);
                int min = Mathf.FloorToInt(time / 60.0f);

                // sec defaults to 60 so that the audio branch below treats minute warnings as ">=
                // 30" when it is not set from the seconds path.
                int sec = 60;
                // A minute boundary was crossed. lastTime 125 and time 119 give lastMin 2 and min
                // 1, so the message names min+1, "2 minutes left". Going from 61 to 59 gives min 0
                // and "1 minute left".
                if (lastMin > min) {
                    animate = true;
                    if (min == 0)
                        message = "1 minute left";
                    else
                        message = Formatter.commaSep(min+1) + " minutes left";
                }
                else if (min < 1) {
                    // less than one minute - show seconds
                    int lastSec = Mathf.FloorToInt(lastTime);
                    // Whole seconds left. lastTime 31.0 and time 30.5 give lastSec 31 and sec 30,
                    // which triggers the 30-second warning.
                    sec = Mathf.FloorToInt(time);
                    // Runs once for each newly entered whole second.
                    if (sec != lastSec) {
                        if (sec == 30 || sec == 10) {
                            animate = true;
                            message = Formatter.commaSep(sec, 0) + " seconds left";
                        }
                        // Countdown pop-ups for 3, 2 and 1 appear whether or not a banner is
                        // animating.
                        if (showSecondWarnings && sec < 4 && sec > 0)
                            spawnSecondWarnings(sec);
                    }
                }

                if (animate) {
                    
                    if (audioModel != null)
                    {
                        // The sound is chosen by lastMin, not min. A drop from 2:05 to 1:59 has
                        // lastMin 2 and plays the minutes sound, and 1:02 to 0:59 has lastMin 1
                        // and plays the one-minute sound. In the seconds branch lastMin is 0 or
                        // less and sec is 30 or 10, which picks the 30 s or 10 s sound.
                        if (lastMin > 1)
                        {
                            if (showMinuteWarnings)
                                audioModel.Play(audioModel.timeWarnMinutes);
                        }
                        else if (lastMin == 1)
                            audioModel.Play(audioModel.timeWarnMinute1);
                        else if (sec >= 30)
                            audioModel.Play(audioModel.timeWarn30s);
                        else if (sec <= 10)
                            audioModel.Play(audioModel.timeWarn10s);
                    }

                    // let the other guy know we want to warn
                    if (timeDelegate != null)
                        timeDelegate.warnTime((int)m, (int)s);
                    
                    // animate scale of the timer
                    StartCoroutine(Anims.scale(timer.transform, timeScaleMax, 1.0f, 0.7f, 0.0f, Anims.Modes.Spring));

                    // The timer pulses whenever a warning fires, but the banner shows only with
                    // showMinuteWarnings.
                    if (showMinuteWarnings)
                        spawnTimeEffect(message);
                }
            }
        }
        // Stored on every call, animated or not, so a non-animated update also moves the
        // comparison point.
        lastTime = time;

        // With no whole minutes, only the seconds show after a colon: 5.7 gives ":05" and 42.3
        // gives ":42".
        if (m > 0.0f)
        {
            // Seconds under 10 get a leading zero, so the display reads 1:05 rather than 1:5.
            if (s >= 10)
                timer.text = (Mathf.FloorToInt(m)).ToString() + ":" + (Mathf.FloorToInt(s)).ToString();
            else
                timer.text = (Mathf.FloorToInt(m)).ToString() + ":0" + (Mathf.FloorToInt(s)).ToString();
        }
        else
        {
            if (s >= 10)
                timer.text = ":" + (Mathf.FloorToInt(s)).ToString();
            else
                timer.text = ":0" + (Mathf.FloorToInt(s)).ToString();
        }

        if (colorTimer)
        {
            // The fraction of time left picks the tint. 50 of 300 is 0.17 and gives light red, 120
            // of 300 is 0.4 and gives orange, and half or more gives the primary text colour.
            float percent = time / timeMax;
            Color targetColor;
            if (percent < 0.2f)
                targetColor = Colors.redLt();
            else if (percent < 0.5f)
                targetColor = Colors.orange();
            else 
                targetColor = ColorController.textPrimary();

            timer.color = targetColor;
            if (timeIcon != null)
                timeIcon.color = targetColor;
        }
    }

    //-------------------------------------------------------------------------
    public void spawnSecondWarnings(int secs)
    {
        // Takes a pooled warning, writes the second count into its first Text child, and drops it
        // 70 units below the timer while it scales in.
        GameObject go = prefabPool.getInstance(warnSecsPrefab);
        if (go != null)
        {
            Text got = go.GetComponentInChildren<Text>();
            if (got != null)
                got.text = Formatter.commaSep(secs);

            Vector3 start = new Vector3(0, 0); // rel to timer
            Vector3 end   = new Vector3(0, -70f); // rel to timer

            Transform xform = go.transform;
            // Placed in world space on the timer. start and end are offsets from that point.
            xform.position = timer.transform.position;
            Vector3 fmid  = xform.position + start;
            Vector3 fend  = xform.position + end;

            float   fadeInTime  = 0.2f;
            float   fadeOutTime = 0.3f;
            float   fadeOutDelay = 0.5f;
        
            // Fades in over 0.2 s, waits 0.5 s, fades out over 0.3 s, and the instance is
            // deactivated when the fade-out finishes.
            StartCoroutine(Anims.fadeIn(go, fadeInTime, 0.0f, Anims.Modes.EaseInOut, () => {
                StartCoroutine(Anims.fadeOut(go, fadeOutTime, fadeOutDelay, Anims.Modes.EaseInOut, () => { go.SetActive(false); })); }));

            // Scale
            float           scaleTime = 0.7f;
            Anims.Modes     scaleMode = Anims.Modes.Spring;
            // Springs up from zero scale to full size over 0.7 s.
            StartCoroutine(Anims.scale(xform, 0.0f, 1.0f, scaleTime, 0.0f, scaleMode));

            // Move down
            float           moveEndTime = 0.3f;
            Anims.Modes     moveEndMode = Anims.Modes.EaseOut;
            StartCoroutine(Anims.move(xform, fmid, fend, moveEndTime, 0.0f, moveEndMode));
        }
    }

    //-------------------------------------------------------------------------
    public void setTimerColor(Color color, bool colorFrame)
    {
        // colorFrame colours only the background. Otherwise the text and icon are coloured and the
        // background is left alone.
        if (colorFrame)
            timeBG.color = color;
        else
        {
            timer.color = color;
            if (timeIcon != null)
                timeIcon.color = color;
        }
    }

    //-------------------------------------------------------------------------
    private void updatePointer()
    {
        Vector2 pos;
        // Reads the first touch when there is one, otherwise the mouse. It then rebuilds
        // pointer.text on four lines from that position and the three static ones.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            pos = touch.position;
            pointer.text = "TOUCHES POS[" + pos.ToString() + "]";
            pointer.text += "\nLT POS[" + lastTouchPos.ToString() + "]";
            pointer.text += "\nLO POS[" + lastOffsetPos.ToString() + "]";
            pointer.text += "\nLD POS[" + lastDragPos.ToString() + "]";
        }
        else
        {
            pos = Input.mousePosition;
            pointer.text = "MOUSE - POS[" + pos.ToString() + "]";
            pointer.text += "\nLT POS[" + lastTouchPos.ToString() + "]";
            pointer.text += "\nLO POS[" + lastOffsetPos.ToString() + "]";
            pointer.text += "\nLD POS[" + lastDragPos.ToString() + "]";
        }
    }
                   
    /// <summary>
    /// displayScore is the value on screen while counting, currentScore is the latest score passed
    /// in, and collectTarget is where the count is heading.
    /// </summary>
    protected float displayScore;
    protected float currentScore;
    /// <summary>
    /// True while Update should advance the count.
    /// </summary>
    protected bool  collecting;
    protected float collectTarget;
    protected int   scoreSnaps;     // non-animated setScore calls, which void pending bonus counts

    //-------------------------------------------------------------------------
    void Start ()
    {
        // Resets the counters and shows 0. collecting and scoreSnaps keep their values.
        stagesDone = 0;

        displayScore  = 0.0f;
        currentScore  = 0.0f;
        collectTarget = 0.0f;

        if (stageLabel != null)
            stageLabel.text = "-";

        SetScoreText("0");
    }
    
    //-------------------------------------------------------------------------
    void Update ()
    {
        // Advances the score count by one frame's worth while collecting is set.
        if (collecting)
            updateScoreCollection();
    }

    //-------------------------------------------------------------------------
    // Stages
    //-------------------------------------------------------------------------
    public void setStage(int newStage, bool animated = false, Vector3 atPos = default(Vector3), float delay=0.0f)
    {
        // The delta is taken before stagesDone is overwritten. Going from 2 to 3 gives 1 and, when
        // animated, a "Streak 4" label.
        int stageDelta = newStage - stagesDone;
        stagesDone = newStage;

        if (stageLabel != null)
        {
            // A negative stage hides the label and its background. The text is written only for
            // zero or above.
            if (newStage < 0)
            {
                stageBG.gameObject.Deactivate();
                stageLabel.gameObject.Deactivate();
            }
            else
            {
                stageBG.gameObject.Activate();
                stageLabel.gameObject.Activate();

                stageLabel.text = stagesDone.ToString();
            }

            // Green marks any stage above zero. Otherwise the label and icon return to the primary
            // text colour.
            if (colorStage && newStage > 0)
            {
                stageLabel.color = Colors.green();
                if (stageIcon != null)
                    stageIcon.color = Colors.green();
            }
            else
            {
                stageLabel.color = ColorController.textPrimary();
                if (stageIcon != null)
                    stageIcon.color = stageLabel.color;
            }

            // The streak label sits inside the stageLabel check, so it needs stageLabel to be
            // assigned.
            if (animated && stageDelta != 0) {
                spawnStageDeltaEffect(stageDelta, newStage, atPos);
            }
        }

        // Round banner, shown after the delay. With stagesMax 5, newStage 3 shows "Round 3", and 1
        // or less shows "Final Round" in white. Colour -1 keeps the banner text's current colour.
        if (animated && showStages)
        {
            StartCoroutine(Anims.delay(delay, () =>
            {
                if(newStage<=1) {
                    spawnInfoEffect("Final Round", 0);
                }
                else {
                    spawnInfoEffect("Round " + (stagesMax - newStage + 1), -1);
                }
            }));

        }
    }


    //-------------------------------------------------------------------------
    public virtual void setRound(int round, bool animated, float delay = 0.0f)
    {
        // The label shows rounds remaining rather than the round number. stagesMax 10 and round 8
        // give turns 2, label "2" and banner "Round 9". Round 9 gives turns 1 and "Final Round".
        int turns = stagesMax - round;
        stagesDone = round;
        
        if (stageLabel != null) {
            stageLabel.text = turns.ToString();
        }

        if (animated)
        {
            StartCoroutine(Anims.delay(delay, () =>
            {
                if (turns <= 1) {
                    spawnInfoEffect("Final Round", 0);
                }
                else {
                    spawnInfoEffect("Round " + (round+1), -1);
                }
            }));
        }
    }

    //-------------------------------------------------------------------------
    // Score
    //-------------------------------------------------------------------------
    public float setScore(float newScore, bool animated = false, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        // Vector3.zero as the origin tells the animate methods that no start point was given.
        return setScore(newScore, animated, Vector3.zero, style);
    }

        //-------------------------------------------------------------------------
    public float setScore(float newScore, bool animated, Vector3 atPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        // An unchanged score returns 0 and spawns nothing.
        if (Mathf.Abs(currentScore - newScore) < Mathf.Epsilon)
            return 0f;

        // start drawing counter up

        float delta = newScore - currentScore;

        // Animated: currentScore jumps now while displayScore counts toward it. Going from 100 to
        // 150 adds 50 to collectTarget and spawns a "+50" label.
        if (animated) {
          startCollecting(delta);
          spawnScoreDeltaEffect(delta, atPos, style);
          currentScore = newScore;
        }
        else {
            // Snap: all three score values take newScore at once, and any running count stops.
            scoreSnaps++;
            currentScore = newScore;
            displayScore = newScore;
            collectTarget = newScore;

            SetScoreText(Formatter.commaSep(Mathf.RoundToInt(displayScore)));
            stopCollecting();
        }

        // Returns the signed change, for example -30 when 200 becomes 170.
        return delta;
    }

    //-------------------------------------------------------------------------
    protected virtual void SetScoreText(string text)
    {
        // Every displayed score passes through here, so a subclass can restyle it.
        score.text = text;
    }

    //-------------------------------------------------------------------------
    protected void spawnScoreDeltaEffect(float delta, Vector3 fromPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        string s = string.Empty;
        Color c;

        // Positive deltas get a "+" prefix. Negative ones carry their own minus sign, so -30 reads
        // "-30".
        if (delta > 0)
        {
            s = "+" + Mathf.RoundToInt(delta);
            if (customScoreColors)
                c = colorScoreAdd;
            else
                c = Colors.green();
        }
        else
        {
            s = Mathf.RoundToInt(delta).ToString();
            if (customScoreColors)
                c = colorScoreRemove;
            else
                c = Colors.redLt();
        }

        spawnDeltaEffect(s, c, fromPos, style: style);
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFloatUp(GameObject go, Text got, float delay, Vector3 fromPos)
    {
        Vector3 fromScreen = fromPos;
        Vector3 midScreen  = fromScreen;

        // Rises a random 100 to 200 units with the default range.
        midScreen += Vector3.up * Mathf.Lerp(scoreFloatDistMin, scoreFloatDistMax, Random.value);

        StartCoroutine(Anims.scale(go.transform, scoreScaleMin, scoreScaleMax, scoreScaleTime, delay, scoreScaleMode));
        StartCoroutine(Anims.move(go.transform, fromScreen, midScreen, scoreAnimTime, delay, scoreFloatMode));

        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut, () => {
            // With scoreFadeTime 0.3 and no delay, the fade-in ends at 0.3 s and the fade-out
            // waits scoreAnimTime minus 0.3, so it begins at 1.0 s just as the move ends.
            StartCoroutine(Anims.fadeOut(got, 0.2f, scoreAnimTime - (0.3f + delay), Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectStatic(GameObject go, Text got, float delay, Vector3 fromPos)
    {
        Vector3 fromScreen = fromPos;
        Vector3 midScreen  = fromScreen;
        // Barely moves: at most 10 units up, while it grows and fades as the other styles do.
        midScreen += Vector3.up * Mathf.Lerp(0.0f, 10.0f, Random.value);

        Anims.Modes modeMove = Anims.Modes.EaseOut;

        StartCoroutine(Anims.scale(go.transform, scoreScaleMin, scoreScaleMax, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine(Anims.move(go.transform, fromScreen, midScreen, scoreAnimTime, delay, modeMove));

        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut, () =>
        {
            StartCoroutine(Anims.fadeOut(got, 0.2f, scoreAnimTime - (0.3f + delay), Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFloatFly(GameObject go, Text got, float delay, Vector3 fromPos)
    {
        Vector3 fromScreen = fromPos;

        Rect rectScreen = score.transform.worldRect();

        // Lands three quarters of the way from the score's left edge to its centre. For a rect
        // from 100 with centre 200 that is 175, and the sideways offset then moves it to between
        // 250 and 295.
        Vector3 midScreen = new Vector3(Mathf.Lerp(rectScreen.xMin, rectScreen.center.x, 0.75f), rectScreen.center.y, 0.0f);
        midScreen += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
        midScreen += Vector3.right * scoreOffsetSide * Mathf.Lerp(scoreSideOffsetMin, scoreSideOffsetMax, Random.value);

        // The final resting point is 30 units back toward where the label came from, scaled by
        // scoreOffsetSide.
        Vector3 endScreen = midScreen - (Vector3.right * 30.0f * scoreOffsetSide);

        Anims.Modes modeMove = Anims.Modes.EaseOut;

        // Scale and fade start after the delay, but the move waits scoreAnimFloatDelay longer.
        StartCoroutine(Anims.scale(go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, Anims.Modes.EaseOut));
        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        // On arrival the label slides back over scoreAnimSlideTime while fading, then is
        // deactivated.
        StartCoroutine(Anims.move(go.transform, fromScreen, midScreen, scoreAnimTime, delay + scoreAnimFloatDelay, modeMove, () => {
                StartCoroutine(Anims.move(go.transform, midScreen, endScreen, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
                StartCoroutine(Anims.fadeOut(got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFloatMid(GameObject go, Text got, float delay, Vector3 fromPos)
    {  
        Vector3 fromScreen;

        Rect rectScreen = score.transform.worldRect();

        Vector3 midScreen = rectScreen.center;

        // A zero origin starts the label at the score centre with a little jitter. Otherwise the
        // jitter is applied to the target instead.
        if (fromPos.sqrMagnitude <= Mathf.Epsilon)
        {
            fromScreen = rectScreen.center;
            fromScreen += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
        }
        else
        {
            fromScreen = fromPos;
            midScreen += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
        }
        // The sideways offset is always scoreSideOffsetMin, not a random value.
        midScreen += Vector3.right * scoreOffsetSide * scoreSideOffsetMin;   

        Vector3 endScreen = midScreen - (Vector3.right * 30.0f * scoreOffsetSide);

        Anims.Modes modeMove = Anims.Modes.EaseOut;
        Anims.Modes modeMoveEnd = Anims.Modes.Linear;

        StartCoroutine(Anims.scale(go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        // into the score, then slide back and fade out
        StartCoroutine(Anims.move(go.transform, fromScreen, midScreen, scoreAnimTime, delay, modeMove, () => {
            StartCoroutine(Anims.move(go.transform, midScreen, endScreen, scoreAnimSlideTime, 0.0f, modeMoveEnd));
            StartCoroutine(Anims.fadeOut(got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFlyToScore(GameObject go, Text got, float delay, Vector3 fromPos)
    {  
        Vector3 fromScreen, end;

        Rect rectScreen = score.transform.worldRect();

        // calc from score to screen
        if (fromPos.sqrMagnitude > Mathf.Epsilon) {

            // With an origin, the label flies from there to the point beside the score used by
            // FloatThenFly.
            fromScreen = fromPos;
            end        = new Vector3(Mathf.Lerp(rectScreen.xMin, rectScreen.center.x, 0.75f), rectScreen.center.y, 0.0f);
            end       += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
            end       += Vector3.right * scoreOffsetSide * Mathf.Lerp(scoreSideOffsetMin, scoreSideOffsetMax, Random.value);
        } else {

            // With no origin, the label starts on the score and travels right 60 to 80 percent of
            // its width, for example 120 to 160 units for a rect 200 wide.
            fromScreen = rectScreen.center;
            fromScreen += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
            end        = fromScreen + Vector3.right * Mathf.Lerp(rectScreen.width*0.6f, rectScreen.width*0.8f, Random.value);
        }
        Vector3 endScreen = end - (Vector3.right * 30.0f * scoreOffsetSide);

        Anims.Modes modeMove = Anims.Modes.EaseOut;
        Anims.Modes modeMoveEnd = Anims.Modes.Linear;

        // Shrinks from scoreScaleMax to normal size over scoreScaleTime, which here is separate
        // from the travel time.
        StartCoroutine(Anims.scale(go.transform, scoreScaleMax, 1.0f, scoreScaleTime, delay, scoreScaleMode));
        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        if (fromPos.sqrMagnitude > Mathf.Epsilon) {
            // into the score, then slide back and fade out
            StartCoroutine(Anims.move(go.transform, fromScreen, end, scoreAnimTime, delay, modeMove, () => {
                StartCoroutine(Anims.move(go.transform, end, endScreen, scoreAnimSlideTime, 0.0f, modeMoveEnd));
                StartCoroutine(Anims.fadeOut(got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
            }));
        } else {
            // across the score, then fade out
            StartCoroutine(Anims.move(go.transform, fromScreen, end, scoreAnimTime, delay, modeMove, () => {
                // Fades out over 0.3 s on arrival, without the slide-back.
                StartCoroutine(Anims.fadeOut(got, 0.3f, 0.0f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
            }));
        }
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFlyToScoreDelayed(GameObject go, Text got, float delay, Vector3 fromPos)
    {  
        // Only with a real origin. A zero origin falls back to plain FlyToScore.
        if (fromPos.sqrMagnitude > Mathf.Epsilon) {

            StartCoroutine(Anims.scale(go.transform, scoreScaleMax, 1.0f, scoreScaleTime, delay, scoreScaleMode));
            StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

            Rect rectScreen = score.transform.worldRect();

            // calc from score to screen
            Vector3 v0, v1, v2;

            Vector3 fromScreen = fromPos;

            // The first hop goes to a random point near the origin, within scoreFloatSide sideways
            // and scoreFloatVert upward.
            v0 = fromScreen + new Vector3(Random.Range(scoreFloatSide.x, scoreFloatSide.y), Random.Range(scoreFloatVert.x, scoreFloatVert.y));


            // The second hop's target is the same point beside the score that FlyToScore computes.
            v1 = new Vector3(Mathf.Lerp(rectScreen.xMin, rectScreen.center.x, 0.75f), rectScreen.center.y, 0.0f);
            v1 += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
            v1 += Vector3.right * scoreOffsetSide * Mathf.Lerp(scoreSideOffsetMin, scoreSideOffsetMax, Random.value);

            v2 = v1 - (Vector3.right * 30.0f * scoreOffsetSide);

            Anims.Modes modeMove = Anims.Modes.EaseOut;

            // Three legs: hop to v0, on to v1 by the score, then slide to v2 while fading. The
            // second leg is given the delay again, so a queued label pauses at v0 for that long.
            StartCoroutine(Anims.move(go.transform, fromScreen, v0, scoreAnimTime, delay, modeMove, () => {
                
                StartCoroutine(Anims.move(go.transform, v0, v1, scoreAnimTime, delay, modeMove, () => {

                    StartCoroutine(Anims.move(go.transform, v1, v2, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
                    StartCoroutine(Anims.fadeOut(got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
                }));
            }));
        }
        else {

            animateDeltaEffectFlyToScore(go, got, delay, fromPos);
        }
    }

    //-------------------------------------------------------------------------
    protected void animateDeltaEffectFlyToScore3D(GameObject go, Text got, float delay, Vector3 fromPos3D)
    {  
        // Projects the 3D world point to screen pixels, then casts a UI-camera ray through that
        // pixel.
        Vector3 screenPos   = camera3D.WorldToScreenPoint(fromPos3D);

        Ray ray = cameraUI.ScreenPointToRay(screenPos);
        // The plane has a z-facing normal and passes through the score, so the hit point lies at
        // the score's depth.
        Plane scorePlane = new Plane(Vector3.back, score.transform.position);

        Vector3 fromScreen;
        float distance;
        // Plane.Raycast returns false when the ray runs parallel to the plane or hits it behind
        // the origin. In that case the pixel is converted directly, using its depth from camera3D
        // as z.
        if (scorePlane.Raycast(ray, out distance)) {
            fromScreen = ray.GetPoint(distance);
        } else {
            fromScreen = cameraUI.ScreenToWorldPoint(screenPos);
        }

        Rect rectScreen = score.transform.worldRect();

        // calc from score to screen
        Vector3 end = new Vector3(Mathf.Lerp(rectScreen.xMin, rectScreen.center.x, 0.75f), rectScreen.center.y, 0.0f);
        // The end point gets the same jitter and sideways offset as FlyToScore.
        end += Vector3.up * Mathf.Lerp(-10.0f, 10.0f, Random.value);
        end += Vector3.right * scoreOffsetSide * Mathf.Lerp(scoreSideOffsetMin, scoreSideOffsetMax, Random.value);

        Vector3 endScreen = end - (Vector3.right * 30.0f * scoreOffsetSide);

        Anims.Modes modeMove = Anims.Modes.EaseOut;

        StartCoroutine(Anims.scale(go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine(Anims.fadeIn(got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        // into the score, then slide back and fade out
        StartCoroutine(Anims.move(go.transform, fromScreen, end, scoreAnimTime, delay, modeMove, () => {
            
            StartCoroutine(Anims.move(go.transform, end, endScreen, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
            StartCoroutine(Anims.fadeOut(got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    protected void spawnDeltaEffect(string content, Color color, Vector3 fromPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        DeviceMonitor.highFPS();

        // The pooled label is reparented without keeping its world position, then reset to unit
        // scale at the parent's origin before the chosen style moves it.
        GameObject go = prefabPool.getInstance(scoreAddPrefab);
        Transform xform = go.transform;
        xform.SetParent(transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Text got = go.GetComponent<Text>();
        if (got != null) {
            got.text = content;
            got.color = color;
        }

        float delay = 0.0f;
        // Labels arriving close together are queued. With lastEffectTime 10.0 and a call at 10.05,
        // delay is 0.10 and lastEffectTime becomes 10.15. A call at 10.08 then gets delta -0.07
        // and delay 0.22, so the labels start 0.15 s apart.
        float delta = Time.timeSinceLevelLoad - lastEffectTime;
        lastEffectTime = Time.timeSinceLevelLoad;
        if (minEffectTime > delta)
        {
            delay = minEffectTime - delta;
            lastEffectTime += delay;
        }
        
        // Default means "use scoreStyleDefault".
        if (style == ScoreDeltaStyle.Default)
            style = scoreStyleDefault;

        switch (style)
        {
            case ScoreDeltaStyle.FloatUp:
                animateDeltaEffectFloatUp(go, got, delay, fromPos);
                break;
            case ScoreDeltaStyle.Static: 
                animateDeltaEffectStatic(go, got, delay, fromPos);
                break;
            case ScoreDeltaStyle.FloatThenFly: 
                animateDeltaEffectFloatFly(go, got, delay, fromPos);
                break;
            case ScoreDeltaStyle.FlyToMid: 
                animateDeltaEffectFloatMid(go, got, delay, fromPos);
                break;
            case ScoreDeltaStyle.FlyToScore3D: 
                animateDeltaEffectFlyToScore3D(go, got, delay, fromPos);
                break;
            case ScoreDeltaStyle.FlyToScoreDelayed: 
                animateDeltaEffectFlyToScoreDelayed(go, got, delay, fromPos);
                break;
            default:
            case ScoreDeltaStyle.FlyToScore:
                animateDeltaEffectFlyToScore(go, got, delay, fromPos);
                break;
        }
    }

    //-------------------------------------------------------------------------
    protected virtual void spawnTimeEffect(string text)
    {
        DeviceMonitor.highFPS();

        // As in spawnDeltaEffect, lastInfoEffectTime is pushed forward by the added delay, so info
        // effects close together queue at least 1.333 s apart instead of overlapping.
        float delay = 0.0f;
        float delta = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > delta)
        {
            delay = minInfoEffectTime - delta;
            lastInfoEffectTime += delay;
        }

        // The banner reuses the score-delta prefab, coloured with the primary text colour.
        GameObject go = prefabPool.getInstance(scoreAddPrefab);
        Transform xform = go.transform;
        xform.SetParent(transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Text got = go.GetComponent<Text>();
        got.text = text;
        got.color = ColorController.textPrimary();

        // Calculate animation vectors relative to screen

        RectTransform xformRect = (RectTransform)xform.parent;
        // The parent's rect gives the height used for vertical placement. The label's own screen
        // rect gives its width.
        Rect rectScreen = xformRect.rect;
        Rect rect = xform.screenRect(cameraUI);

        // With a label 200 wide and clockAnimDist 1.5, the banner runs from x -300 to 300 through
        // 0. A parent 1000 high with offset -0.25 places it at y -250.
        Vector3 start = new Vector3(-clockAnimDist * rect.width, rectScreen.height * clockAnimOffsetY + clockAnimOffsetYPos, 0);
        Vector3 mid   = new Vector3(0.0f, start.y, 0);
        Vector3 end   = new Vector3(-start.x, start.y, 0);

        // slide in from left, bounce at center, slide out right
        StartCoroutine(Anims.fadeIn(got, 0.25f, delay, Anims.Modes.EaseInOut));
        StartCoroutine(Anims.scale(xform, clockAnimScaleMin, clockAnimScaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        
        // After arrival it holds 0.5 s and then slides out over 0.5 s. The fade and shrink start
        // 0.75 s after arrival, so they end with the slide at 1.0 s.
        StartCoroutine(Anims.localMove(xform, start, mid, clockAnimTimeIn, delay, Anims.Modes.SpringTight, () => {

            DeviceMonitor.highFPS();

            float fadeDelay = clockAnimDelay + clockAnimTimeOut * 0.5f;
            StartCoroutine(Anims.fadeOut(got, clockAnimTimeOut * 0.5f, fadeDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.scale(xform, clockAnimScaleMax, clockAnimScaleMin, clockAnimTimeOut * 0.5f, fadeDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.localMove(xform, mid, end, clockAnimTimeOut, clockAnimDelay, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    public void spawnInfoEffect(string text, int color=0)
    {
        DeviceMonitor.highFPS();

        float delay = 0.0f;
        // Queued on lastInfoEffectTime together with the time, bonus and sprite pop-ups, so all
        // four kinds follow one another at least minInfoEffectTime apart.
        float delta = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > delta)
        {
            delay = minInfoEffectTime - delta;
            lastInfoEffectTime += delay;
        }

        GameObject go = prefabPool.getInstance(infoPrefab);
        Transform xform = go.transform;
        xform.SetParent(transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Text got = go.GetComponentInChildren<Text>();
        got.text = text;
        // Colour codes: 1 is hue 0 with Colors.randomSat and Colors.randomVal, 0 is white, -1
        // keeps the text's current colour, and any other value is green.
        switch(color) {
            case  1: got.color = Color.HSVToRGB(0f, Colors.randomSat, Colors.randomVal); break;
            case  0: got.color = Colors.white(); break;
            case -1: break;
            default: got.color = Colors.green(); break;
        }

        // Calculate animation vectors relative to screen

        RectTransform xformRect = (RectTransform)xform.parent;
        Rect rectScreen = xformRect.rect;
        Rect rect = xform.screenRect(cameraUI);

        // The info banner is placed like the time banner but uses the info distance and offsets.
        Vector3 start = new Vector3(-infoAnimDist * rect.width, rectScreen.height * infoAnimOffsetY + infoAnimOffsetYPos, 0);
        Vector3 mid   = new Vector3(0.0f, start.y, 0);
        Vector3 end   = new Vector3(-start.x, start.y, 0);
        
        // slide in from left, bounce at center, slide out right
        StartCoroutine(Anims.fadeIn(got, 0.25f, delay, Anims.Modes.EaseInOut));
        StartCoroutine(Anims.scale(xform, infoAnimScaleMin, infoAnimScaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        
        StartCoroutine(Anims.localMove(xform, start, mid, infoAnimTimeIn, delay, Anims.Modes.SpringTight, () => {
            
            DeviceMonitor.highFPS();

            // Holds 0.667 s after arrival. The fade and shrink run from 0.917 s to 1.167 s, the
            // same moment the 0.5 s slide-out ends.
            float fadeDelay = infoAnimDelay + infoAnimTimeOut * 0.5f;
            StartCoroutine(Anims.fadeOut(got, infoAnimTimeOut * 0.5f, fadeDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.scale(xform, infoAnimScaleMax, infoAnimScaleMin, infoAnimTimeOut * 0.5f, fadeDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.localMove(xform, mid, end, infoAnimTimeOut, infoAnimDelay, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    public void setScoreWithBonus(float newScore, int bonusIndex, bool combo=true, float extraScale=1.0f)
    {
        // An unchanged score spawns nothing.
        if (Mathf.Abs(currentScore - newScore) < Mathf.Epsilon)
            return;

        float delta = newScore - currentScore;

        // The fly-in score effect and the count-up start only when the bonus pop-up reaches its
        // hold point. currentScore is set at once, so a second call in the meantime computes its
        // delta from the new score. A non-animated setScore in the meantime already holds this
        // delta, so the callback then adds nothing.
        int snaps = scoreSnaps;
        // The callback receives the bonus text's world position, so the score label starts from
        // inside the pop-up.
        spawnBonusEffect(delta, bonusIndex, combo, extraScale, (pos) => {
            if (snaps != scoreSnaps)
                return;
            spawnScoreDeltaEffect(delta, pos, ScoreDeltaStyle.Default);
            startCollecting(delta);
        });

        currentScore = newScore;
    }

    //-------------------------------------------------------------------------
    public void collectScoreDelta(Vector3 pos, float delta)
    {
        // Counts a delta into the display and spawns its label without touching currentScore. The
        // shown total then differs from currentScore until a non-animated setScore resets
        // collectTarget.
        if (Mathf.Abs(delta) < Mathf.Epsilon)
            return;

        spawnScoreDeltaEffect(delta, pos, ScoreDeltaStyle.Default);
        startCollecting(delta);   
    }

    //-------------------------------------------------------------------------
    public void spawnBonusEffect(float delta, int bonusIndex, bool combo, float extraScale, System.Action<Vector3> onDone)
    {
        DeviceMonitor.highFPS();

        float delay = 0.0f;
        // Uses the same queue as spawnInfoEffect, so a bonus waits for any banner in progress.
        float lastDelta = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > lastDelta)
        {
            delay = minInfoEffectTime - lastDelta;
            lastInfoEffectTime += delay;
        }

        GameObject go = prefabPool.getInstance(bonusAddPrefab);
        Transform xform = go.transform;
        xform.SetParent(transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Text got = go.GetComponentInChildren<Text>();
        if (got != null) {
            // Shows the rounded amount with a plus sign, for example "+250".
            got.text = "+" + Mathf.RoundToInt(delta);
            got.color = ColorController.textPrimary();
        }

        // setup right icon
        Image image = go.GetComponentInChildren<Image>();
        if (combo)
        {
            // The index is clamped into the array, so with 5 sprites a bonusIndex of 7 uses index
            // 4 and -1 uses index 0.
            int index = Mathf.Clamp(bonusIndex, 0, comboSprites.Length-1);
            image.sprite = comboSprites[index];
        }
        else
        {
            int index = Mathf.Clamp(bonusIndex, 0, streakSprites.Length-1);
            image.sprite = streakSprites[index];
        }

        // Calculate animation vectors relative to screen

        RectTransform xformRect = (RectTransform)xform.parent;
        Rect rectScreen = xformRect.rect;
        Rect rect = xform.screenRect(cameraUI);

        Vector3 start = new Vector3(-bonusAnimDist * rect.width, rectScreen.height * bonusAnimOffsetY + bonusAnimOffsetYPos, 0);
        Vector3 mid   = new Vector3(0.0f, start.y, 0);
        Vector3 end   = new Vector3(-start.x, start.y, 0);
        
        // slide in from left, bounce at center, slide out right
        StartCoroutine(Anims.fadeIn(got, 0.25f, delay, Anims.Modes.EaseInOut));

        // extraScale multiplies only the peak size. The pop-up still scales back down to
        // bonusAnimScaleMin on exit.
        float scaleMax = bonusAnimScaleMax * extraScale;
        StartCoroutine(Anims.scale(xform, bonusAnimScaleMin, scaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        StartCoroutine(Anims.localMove(xform, start, mid, bonusAnimTimeIn, delay, Anims.Modes.SpringTight, () => {
            
            DeviceMonitor.highFPS();

            // The text fades over 0.1 s at the same moment onDone fires, 0.5 s after arrival, so
            // the amount appears to leave the pop-up as the score label.
            StartCoroutine(Anims.fadeOut(got, 0.1f, bonusAnimDelay, Anims.Modes.EaseInOut));
            
            if (onDone != null)
                StartCoroutine(Anims.delay(bonusAnimDelay, () => { onDone(got.transform.position); }));

            // The shrink and slide-out also start 0.5 s after arrival and last 0.5 s, and the
            // pop-up is then deactivated.
            StartCoroutine(Anims.scale(xform, scaleMax, bonusAnimScaleMin, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.localMove(xform, mid, end, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    public void spawnTimesUp(System.Action<Vector3> onDone=null)
    {
        DeviceMonitor.highFPS();

        // Taken from the pool, reparented under fxParent without keeping its world position, and
        // moved last among its siblings so the UI draws it over them.
        GameObject go = prefabPool.getInstance(timesUpPrefab);
        go.transform.SetParent(fxParent, false);
        go.transform.SetAsLastSibling();
    }

    //-------------------------------------------------------------------------
    public void spawnOutOfMoves(System.Action<Vector3> onDone=null)
    {
        DeviceMonitor.highFPS();

        // Placed the same way as the times-up pop-up: under fxParent, drawn last among its
        // siblings.
        GameObject go = prefabPool.getInstance(outOfMovesPrefab);
        go.transform.SetParent(fxParent, false);
        go.transform.SetAsLastSibling();
    }

    //-------------------------------------------------------------------------
    public void spawnGameComplete(System.Action<Vector3> onDone=null)
    {
        DeviceMonitor.highFPS();

        // Placed the same way as the other end-of-game pop-ups.
        GameObject go = prefabPool.getInstance(gameCompletePrefab);
        go.transform.SetParent(fxParent, false);
        go.transform.SetAsLastSibling();
    }

    //-------------------------------------------------------------------------
    public void spawnSpriteEffect(GameObject go, float extraScale, System.Action<Vector3> onDone)
    {
        // Unlike the other pop-ups, the object comes from the caller rather than the pool, and
        // only its transform is animated, with no fade.
        float delay = 0.0f;
        float lastDelta = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > lastDelta)
        {
            delay = minInfoEffectTime - lastDelta;
            lastInfoEffectTime += delay;
        }

        Transform xform = go.transform;
        xform.SetParent(transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        // Calculate animation vectors relative to screen

        RectTransform xformRect = (RectTransform)xform.parent;
        Rect rectScreen = xformRect.rect;
        Rect rect = xform.screenRect(cameraUI);

        Vector3 start = new Vector3(-bonusAnimDist * rect.width, rectScreen.height * bonusAnimOffsetY + bonusAnimOffsetYPos, 0);
        Vector3 mid   = new Vector3(0.0f, start.y, 0);
        Vector3 end   = new Vector3(-start.x, start.y, 0);
        
        // Passes the whole sequence length: the queue delay plus 1.0 s in, 0.5 s hold and 0.5 s
        // out with the current statics.
        DeviceMonitor.highFPS(delay + bonusAnimTimeIn + bonusAnimDelay + bonusAnimTimeOut);

        // slide in from left, bounce at center, slide out right
        float scaleMax = bonusAnimScaleMax * extraScale;
        StartCoroutine(Anims.scale(xform, bonusAnimScaleMin, scaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        StartCoroutine(Anims.localMove(xform, start, mid, bonusAnimTimeIn, delay, Anims.Modes.SpringTight, () => {
            
            DeviceMonitor.highFPS();

            StartCoroutine(Anims.scale(xform, scaleMax, bonusAnimScaleMin, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn));
            StartCoroutine(Anims.localMove(xform, mid, end, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn, () => { go.SetActive(false); }));
        }));
    }

    //-------------------------------------------------------------------------
    public void spawnStageDeltaEffect(int delta, int stage, Vector3 atPos)
    {
        // The label reads one past the stage, so stage 2 shows "Streak 3". It uses the default
        // delta style.
        string s = "Streak " + (stage + 1).ToString();
        Color c = Colors.green();
        spawnDeltaEffect(s, c, atPos);
    }

    //-------------------------------------------------------------------------
    protected void startCollecting(float delta)
    {
        // The gap still to count after this delta is added. displayScore 1000 with collectTarget
        // 1000 and delta 500 gives 500.
        float diff = Mathf.Abs(collectTarget + delta - displayScore);
        float rate;
        if (diff < collectionRateMin) {
            rate = 0.0f;
        }
        else if (diff > collectionRateMax) {
            rate = 1.0f;
        }
        else {
            rate = (diff - collectionRateMin) / (collectionRateMax - collectionRateMin);
        }
        // Because rate is (diff - 50) / 1950, collectionRate equals diff clamped to 50..2000. Gaps
        // in that range count in about one second, 20 points take 0.4 s and 10000 take 5 s.
        collectionRate = Mathf.Lerp(collectionRateMin, collectionRateMax, rate);
        
        // Deltas accumulate, so a second call before the count ends extends the same count toward
        // the sum.
        collectTarget += delta;
        collecting = true;

        if (colorScoreCounting)
        {
            if (delta > 0)
                score.color = Colors.green();
            else
                score.color = Colors.redLt();
        }

        if (audioModel != null)
        {
            // The counting loop runs until stopCollecting stops it.
            audioModel.PlayLoop(audioModel.scoreCountingLoop);
        }
    }

    //-------------------------------------------------------------------------
    private void stopCollecting()
    {
        // Restores the primary text colour even when colorScoreCounting is off, because
        // startCollecting may have tinted it.
        score.color = ColorController.textPrimary();

        // snap to the target
        displayScore = collectTarget;
        collecting = false;

        if (audioModel != null)
        {
            audioModel.StopLoop(audioModel.scoreCountingLoop);
        }
    }

    //-------------------------------------------------------------------------
    protected void updateScoreCollection()
    {
        // Step is the rate times the frame time. At 500 points per second and a 0.02 s frame, that
        // is 10 points per frame.
        float delta = collectionRate * Time.deltaTime;
        float diff = collectTarget - displayScore;
        // The counting colours apply only when colorScoreCounting is on.
        if (diff < 0) {
            displayScore -= delta;
            // Overshooting ends the count, and stopCollecting snaps the display back onto the
            // target.
            if (displayScore < collectTarget)
            {
                // collected - snap to final score
                stopCollecting();
            }
            else if (colorScoreCounting)
            {
                score.color = Colors.redLt();
            }
        }
        else if (diff > 0) {
            displayScore += delta;
            if (displayScore > collectTarget)
            {
                // collected - snap to final score
                stopCollecting();
            }
            else if (colorScoreCounting)
            {
                score.color = Colors.green();
            }
        }
        else {
            // Equal values end the count at once.
            stopCollecting();
        }

        // Rounded every frame, so the counter always shows whole numbers.
        SetScoreText(Formatter.commaSep(Mathf.RoundToInt(displayScore)));
    }

    //-------------------------------------------------------------------------
    public virtual void setColors(Color colorText, Color colorBackground)
    {
        // Applies one text colour and one background colour to the timer, stage and score groups.
        // The optional icons and stage group are null-checked.
        timer.color      = colorText;
        timeBG.color     = colorBackground;
        if (timeIcon != null)
            timeIcon.color = colorText;

        if (stageLabel != null)
        {
            stageLabel.color = colorText;
            stageBG.color = colorBackground;
            if (stageIcon != null)
                stageIcon.color = colorText;
        }

        score.color      = colorText;
        scoreBG.color    = colorBackground;
        if (scoreIcon != null)
            scoreIcon.color = colorText;
    }
}
