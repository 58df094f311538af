/*
 * Keeps the scoring values and counters for one session of the cube-placing game, on top of the
 * score and round time inherited from GameSession. setDefaultParams installs the defaults, and
 * addParams applies overrides: negative score values and non-positive times fall back to the
 * defaults. Each scoring method adds its points to the inherited score and returns what it added.
 * Row clears build a streak that scoreStreak cashes in and resetStreak ends, and the stage counter
 * from nextStage drives the stage bonus. resetScore clears the score along with streak, stage and
 * stage points.
 */
using UnityEngine;

public class CubeCubeGameSession : GameSession {
    /// <summary>
    /// Typed view of the shared active session: it returns null when the active GameSession is some
    /// other kind, and the setter stores into the base property.
    /// </summary>
    public static CubeCubeGameSession ActiveGame {
        get {
            GameSession session = GameSession.ActiveGame;
            if (session is CubeCubeGameSession)
                return (CubeCubeGameSession)session;
            return null;
        }
        set {
            GameSession.ActiveGame = value;
        }
    }

    /// <summary>
    /// Fallback values used by setDefaultParams and by addParams when an override is negative; the
    /// working values below start equal to them.
    /// </summary>
    private float scorePtsGameDoneDefault = 200;
    private float scorePtsStageClearDefault = 30;
    private float scorePtsPlaceDefault = 10;
    private float scorePtsClearDefault = 100;
    private float scorePtsClearComboDefault = 50;
    private float scorePtsClearStreakDefault = 100;

    private float scorePtsGameDone = 200;
    private float scorePtsStageClear = 30;
    private float scorePtsPlace = 10;
    private float scorePtsClear = 100;
    private float scorePtsClearCombo = 50;
    private float scorePtsClearStreak = 100;
    /// <summary>
    /// addParams keeps only a positive override and otherwise reverts to timeoutMaxDefault.
    /// </summary>
    public int timeoutMax = -1;
    public int timeoutMaxDefault = -1;
    public float scoreFromStages = 0;

    public int streak = 0;
    public int stage = 0;

    public void addParams(float paramRoundTime, float paramScorePtsPlace, float paramScorePtsClear, float paramScorePtsClearCombo, float paramScorePtsClearStreak,
        float paramScorePtsGameDone, float paramScorePtsStageClear, int paramTimeoutMax) {
        // Zero and negative round times count as unset, but for score values zero is a valid
        // override and only negatives fall back.
        roundTime = paramRoundTime > 0 ? paramRoundTime : roundTimeDefault;
        scorePtsPlace = paramScorePtsPlace >= 0.0f ? paramScorePtsPlace : scorePtsPlaceDefault;
        scorePtsClear = paramScorePtsClear >= 0.0f ? paramScorePtsClear : scorePtsClearDefault;
        scorePtsClearCombo = paramScorePtsClearCombo >= 0.0f ? paramScorePtsClearCombo : scorePtsClearComboDefault;
        scorePtsClearStreak = paramScorePtsClearStreak >= 0.0f ? paramScorePtsClearStreak : scorePtsClearStreakDefault;
        scorePtsGameDone = paramScorePtsGameDone >= 0.0f ? paramScorePtsGameDone : scorePtsGameDoneDefault;
        scorePtsStageClear = paramScorePtsStageClear >= 0.0f ? paramScorePtsStageClear : scorePtsStageClearDefault;
        timeoutMax = paramTimeoutMax > 0 ? paramTimeoutMax : timeoutMaxDefault;
    }

    public void setDefaultParams() {
        // Sets the inherited roundTimeDefault as well, so later addParams calls with a
        // non-positive round time also fall back to 180.
        roundTimeDefault = 180;
        roundTime = roundTimeDefault;
        scorePtsPlace = scorePtsPlaceDefault;
        scorePtsClear = scorePtsClearDefault;
        scorePtsClearCombo = scorePtsClearComboDefault;
        scorePtsClearStreak = scorePtsClearStreakDefault;
        scorePtsGameDone = scorePtsGameDoneDefault;
        scorePtsStageClear = scorePtsStageClearDefault;
        timeoutMax = timeoutMaxDefault;
    }

    /// <summary>
    /// Points scale linearly with the cube count: 4 cubes at the default 10 points add 40.
    /// </summary>
    public float scorePlace(int cubes) {
        float scoreThisPlace = cubes * scorePtsPlace;
        score += scoreThisPlace;
        return scoreThisPlace;
    }

    public float scoreRowsClear(int rows) {
        float scoreThisPlace;
        if (rows <= 0) {
            scoreThisPlace = 0;
        } else {
            // Any call with at least one row extends the streak; zero or negative rows leave both
            // streak and score untouched.
            streak++;

            // Each row is worth the base value plus a combo bonus for every extra row, and every
            // row gets that value. With the defaults, 3 rows give rowVal 100 + 2*50 = 200, for 600
            // points.
            float rowVal = scorePtsClear + (rows - 1) * scorePtsClearCombo;
            scoreThisPlace = rows * rowVal;

            score += scoreThisPlace;
        }
        return scoreThisPlace;
    }

    public void resetStreak() {
        streak = 0;
    }

    /// <summary>
    /// The streak is not reset here, so calling again before resetStreak pays the same streak
    /// again.
    /// </summary>
    public float scoreStreak() {
        if (streak <= 0) return 0;

        // Full value per streak step plus half value per step after the first: at the default 100,
        // streak 3 gives 300 + 100 = 400, and streak 1 gives just 100.
        float streakScore = scorePtsClearStreak * streak + 0.5f * scorePtsClearStreak * (streak - 1);
        score += streakScore;

        return streakScore;
    }

    public float scoreGameDone() {
        float gameDoneScore = scorePtsGameDone;
        score += gameDoneScore;
        return gameDoneScore;
    }

    /// <summary>
    /// Returns the new stage number, which is 1 on the first call after a reset.
    /// </summary>
    public int nextStage() {
        stage++;
        return stage;
    }

    public float scoreStagesClear() {
        // Recomputed from the current stage rather than accumulated: stage 4 at the default 30
        // gives 120, which is added to score again on every call.
        scoreFromStages = scorePtsStageClear * stage;
        score += scoreFromStages;
        return scoreFromStages;
    }

    /// <summary>
    /// Clears the session counters after the base reset, so a new game starts at stage 0 with no
    /// streak.
    /// </summary>
    public override void resetScore() {
        base.resetScore();
        scoreFromStages = 0;
        streak = 0;
        stage = 0;
    }
}
