using System.Collections.Generic;
using UnityEngine;

/**
 * Session data manager: keyed on a per-round basis for calcs.
 * Create this object on session creation in multiplayer, depending
 * on game type (adv2d/etc).
 */
public class GunswingerGameSession : GameSession
{
    /// <summary>
    /// Hides the base property with a typed view; it returns null when the active session is some
    /// other GameSession type.
    /// </summary>
    public static new GunswingerGameSession ActiveGame {
        get => GameSession.ActiveGame as GunswingerGameSession;
        set => GameSession.ActiveGame = value;
    }

    public int stageMax = 5;            // number of holes in a game
    public int stageMaxDefault = 5;     // number of holes in a game
    /// <summary>
    /// 0 means no stage started yet, since nextStage pre-increments, so the first call returns 1.
    /// </summary>
    public int stage;                   // current hole, one-indexed
    private float scorePtsTime = 1;     // score points for how much time is remaining on race
    private float scorePtsTimeDefault = 1;
    private float scorePtsGameDoneDefault = 100;
    public float scoreFromTime;         // how much time score was added this level
    private float scorePtsGameDone;     // how much score for completing the game
    public List<int> stageSeeds;    // holds golf seed for each hole
    public float cloudSeed;         // deterministic cloud cover
    public int stageSeedDefault;    // default seed for stages not found in seed list

    //------------------------------------
    // addParams
    /**
     * Add the game parameters
     * 
     * ARGS
     * * paramRoundTime: how long to play the round
     * 
     */
    public void addParams(
        float paramRoundTime, 
        float paramScorePtsTime,
        float paramScorePtsGameDone
    ) {
        // Zero or negative round times fall back to the default, while zero scores are kept and
        // only negative scores fall back.
        roundTime = paramRoundTime        > 0f    ? paramRoundTime        : roundTimeDefault;
        scorePtsTime = paramScorePtsTime    >= 0f   ? paramScorePtsTime     : scorePtsTimeDefault;
        scorePtsGameDone = paramScorePtsGameDone  >= 0f   ? paramScorePtsGameDone   : scorePtsGameDoneDefault;
    }

    public void setDefaultParams() {
        roundTimeDefault = 3600; 
        // roundTimeDefault is set before roundTime because addParams later falls back on it.
        roundTime = roundTimeDefault;            // 1-hour offline games
    }

    /** return 1-indexed stage number */
    public int nextStage() {
        ++stage;
        return stage;
    }

    /** called when a stage completes successfully, add score */
    public float scoreGameDone() {
        // bonus for doing it!
        float bonus = scorePtsGameDone;
        score += bonus;

        return bonus;
    }

    /** called on successful stage completion: score based on how much time remains */
    public float scoreBonusTime(float timeRemain, float timeMax) {
        // Linear in remaining time: 30s left at 1 point per second adds 30; timeMax is not used.
        scoreFromTime = timeRemain * scorePtsTime;
        score += scoreFromTime;

        return scoreFromTime;
    }

    //------------------------------------
    // resetScore
        /** resets the score and goes back to the first stage */
        public override void resetScore() {
        base.resetScore();
        stage = 0;
    }

    /// <summary>
    /// stageMax must be set before this call, since the seed count follows it.
    /// </summary>
    public void computeStageSeeds() {
        // clear it out if we're refreshing
        if(stageSeeds == null)
            stageSeeds = new List<int>(stageMax);
        else
            stageSeeds.Clear();

        // assign deterministic seeds per hole per game
        stageSeedDefault = MultiplayerModel.Random.ValueInt();
        for(int i=0; i<stageMax; i++) {
            stageSeeds.Add(MultiplayerModel.Random.ValueInt());
        }

        // also cloud seed
        cloudSeed = MultiplayerModel.Random.Value();
    }

    /// <summary>
    /// The index is 0-based even though stage is 1-indexed, so callers must subtract 1;
    /// out-of-range indices get the default seed.
    /// </summary>
    public int getStageSeed(int which) {
        if(which >= 0 && which < stageSeeds.Count)
            return stageSeeds[which];

        return stageSeedDefault;
    }

    public bool stageSeedsReady() {
        // This checks only that seeds exist, not that the count still matches stageMax.
        if(stageSeeds == null || stageSeeds.Count <= 0)
            return false;

        return true;
    }
}
