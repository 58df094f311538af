using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Golf round data: holes, strokes, the hole-in-one streak, the scoring rules (defaults or a
/// match's rules) and the seeds that shape the course, weather and clutter.
/// </summary>
public class GolfGameSession : GameSession
{
    /// <summary>
    /// Hides the base property with a typed view; it returns null when the active session is some
    /// other GameSession type.
    /// </summary>
    public static new GolfGameSession ActiveGame
    {
        get { return GameSession.ActiveGame as GolfGameSession; }
        set { GameSession.ActiveGame = value; }
    }

    public int stageMax = 5;            // number of holes in a game
    /// <summary>
    /// Zero-based: the hole being played, which is also its terrain index; it reaches stageMax
    /// once the last hole is sunk or skipped.
    /// </summary>
    public int stage;
    public int allStrokes;              // strokes over the whole round
    public int stageStrokes;            // strokes on the current hole
    public int streak;                  // holes in one in a row
    /// <summary>
    /// 0..1 with 0.5 neutral: a match's difficulty level 1..10 divided by 10.
    /// </summary>
    public float difficulty = 0.5f;
    public float scoreFromTime;         // how much time score was added this round

    public List<int> stageSeeds;        // one terrain seed per hole
    public int stageSeedDefault;        // seed for terrain pieces outside the holes
    public float weatherSeed;           // 0..1, clouds
    public float clutterSeed;           // 0..1, background layers and terrain clutter

    /// <summary>
    /// Points for a hole sunk in 1..7 strokes; more strokes score nothing.
    /// </summary>
    public float[] scorePtsStrokes = (float[])scorePtsStrokesDefault.Clone();
    private float scorePtsStageClear = scorePtsStageClearDefault;  // every hole sunk
    private float scorePtsStreak = scorePtsStreakDefault;   // times (streak - 1), from the second hole in one in a row
    private float scorePtsGameDone = scorePtsGameDoneDefault;   // at the end of the round
    private float scorePtsTime = scorePtsTimeDefault;   // per second left at the end of the round

    private static readonly float[] scorePtsStrokesDefault = { 500, 300, 200, 100, 50, 25, 10 };
    private const float scorePtsStageClearDefault = 100;
    private const float scorePtsStreakDefault = 250;
    private const float scorePtsGameDoneDefault = 500;
    private const float scorePtsTimeDefault = 1;
    private const int stageMaxDefault = 5;
    private const float difficultyDefault = 0.5f;

    /// <summary>
    /// Puts every rule back to its default; the session outlives a scene, so a match's rules
    /// must not leak into the next game.
    /// </summary>
    public void setDefaultParams()
    {
        roundTimeDefault = 300;
        roundTime = roundTimeDefault;
        scorePtsStrokes = (float[])scorePtsStrokesDefault.Clone();
        scorePtsStageClear = scorePtsStageClearDefault;
        scorePtsStreak = scorePtsStreakDefault;
        scorePtsGameDone = scorePtsGameDoneDefault;
        scorePtsTime = scorePtsTimeDefault;
        stageMax = stageMaxDefault;
        difficulty = difficultyDefault;
    }

    /// <summary>
    /// A match's rules, in the order the controller reads them. Negative values (missing rules)
    /// fall back to the defaults; so do a round time or hole count of zero. The stroke and ball
    /// limits are not used. CourseDifficulty, when given, wins over skillz_difficulty.
    /// </summary>
    public void addParams(
        float paramRoundTime,
        float paramScoreBonusTime,
        float paramScoreStreak,
        float paramScoreGameDone,
        float paramScoreStageClear,
        float paramScoreStroke1,
        float paramScoreStroke2,
        float paramScoreStroke3,
        float paramScoreStroke4,
        float paramScoreStroke5,
        float paramScoreStroke6,
        float paramScoreStroke7,
        int paramStageMax,
        int paramStrokeMax,
        int paramBallMax,
        int paramSkillzDifficulty,
        int paramDifficultyOverride
    )
    {
        roundTime = paramRoundTime > 0f ? paramRoundTime : roundTimeDefault;
        scorePtsTime = paramScoreBonusTime >= 0f ? paramScoreBonusTime : scorePtsTimeDefault;
        scorePtsStreak = paramScoreStreak >= 0f ? paramScoreStreak : scorePtsStreakDefault;
        scorePtsGameDone = paramScoreGameDone >= 0f ? paramScoreGameDone : scorePtsGameDoneDefault;
        scorePtsStageClear = paramScoreStageClear >= 0f ? paramScoreStageClear : scorePtsStageClearDefault;

        float[] strokes = { paramScoreStroke1, paramScoreStroke2, paramScoreStroke3, paramScoreStroke4,
            paramScoreStroke5, paramScoreStroke6, paramScoreStroke7 };
        for (int i = 0; i < strokes.Length; i++)
        {
            scorePtsStrokes[i] = strokes[i] >= 0f ? strokes[i] : scorePtsStrokesDefault[i];
        }

        stageMax = paramStageMax > 0 ? paramStageMax : stageMaxDefault;

        int level = paramDifficultyOverride >= 0 ? paramDifficultyOverride : paramSkillzDifficulty;
        difficulty = level >= 0 ? Mathf.Clamp01(level / 10f) : difficultyDefault;
    }

    /// <summary>
    /// Back to the first hole with no strokes, streak or score.
    /// </summary>
    public override void resetScore()
    {
        base.resetScore();
        stage = 0;
        allStrokes = 0;
        stageStrokes = 0;
        streak = 0;
        scoreFromTime = 0;
    }

    public void addStroke(int strokes)
    {
        allStrokes += strokes;
        stageStrokes += strokes;
    }

    /// <summary>
    /// Scores the sunk hole by its stroke count (1 stroke = scorePtsStrokes[0]); a hole in one also
    /// extends the streak, which the controller reads right after.
    /// </summary>
    public float scoreStageStrokes()
    {
        if (stageStrokes <= 1)
        {
            streak++;
        }

        float bonus = 0;
        if (stageStrokes >= 1 && stageStrokes <= scorePtsStrokes.Length)
        {
            bonus = scorePtsStrokes[stageStrokes - 1];
        }
        score += bonus;

        return bonus;
    }

    /// <summary>
    /// The streak bonus grows with the streak: 1x at a streak of 2, 2x at 3, ...
    /// </summary>
    public float scoreStreak()
    {
        float bonus = scorePtsStreak * Mathf.Max(0, streak - 1);
        score += bonus;

        return bonus;
    }

    public void resetStreak()
    {
        streak = 0;
    }

    /** called when a hole is sunk */
    public float scoreStageDone()
    {
        score += scorePtsStageClear;

        return scorePtsStageClear;
    }

    /// <summary>
    /// On to the next hole (sunk or skipped); its strokes start at zero.
    /// </summary>
    public void nextStage()
    {
        ++stage;
        stageStrokes = 0;
    }

    /// <summary>
    /// The completion bonus, paid at any end of the round.
    /// </summary>
    public float scoreGameDone()
    {
        float bonus = scorePtsGameDone;
        score += bonus;

        return bonus;
    }

    /// <summary>
    /// Points per second left, at any end of the round; timeMax is not used.
    /// </summary>
    public float scoreBonusTime(float timeRemain, float timeMax)
    {
        scoreFromTime = Mathf.Max(0, timeRemain) * scorePtsTime;
        score += scoreFromTime;

        return scoreFromTime;
    }

    /// <summary>
    /// Draws the hole seeds (one per hole, so stageMax must be final), then the weather and
    /// clutter seeds, from the match's random stream so every player gets the same course.
    /// </summary>
    public void computeStageSeeds()
    {
        if (stageSeeds == null)
        {
            stageSeeds = new List<int>(stageMax);
        }
        else
        {
            stageSeeds.Clear();
        }

        stageSeedDefault = MultiplayerModel.Random.ValueInt();
        for (int i = 0; i < stageMax; i++)
        {
            stageSeeds.Add(MultiplayerModel.Random.ValueInt());
        }

        weatherSeed = MultiplayerModel.Random.Value();
        clutterSeed = MultiplayerModel.Random.Value();
    }

    /// <summary>
    /// The seed of a terrain index; -1, indices past the last hole, or seeds not yet computed give
    /// the default seed.
    /// </summary>
    public int getStageSeed(int which)
    {
        if (stageSeeds != null && which >= 0 && which < stageSeeds.Count)
        {
            return stageSeeds[which];
        }

        return stageSeedDefault;
    }
}
