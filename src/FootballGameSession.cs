/*
 * Tracks the down, the scrimmage yard and the yard to gain, and adds points to the inherited score
 * for completions, touchdowns and interceptions.
 */
using UnityEngine;

public class FootballGameSession : GameSession
{
    //current
    public int down = 0;
    public int lineToMake = 0;
    public int lineOfScrim = 0;

    //scoring-configure
    public float yardsPerPointDefault = 1f;
    public float pointsPerTDDefault = 70f;    
    public float pointsPerINTDefault = -30f;

    //score-config
    public float yardsPerPoint = 1f;
    public float pointsPerTD = 60f;    
    public float pointsPerINT = -30f;

    public void setDefaultParams() {
        yardsPerPoint = yardsPerPointDefault;
        pointsPerTD = pointsPerTDDefault;
        pointsPerINT = pointsPerINTDefault;
    }

    /// <summary>
    /// Points scale with yardage, so 12 yards at 2 yards per point adds 6.
    /// </summary>
    public float scoreCompletion(float yards) {
        float newPoints = yards / yardsPerPoint;
        score += newPoints;
        return newPoints;
    }
    public float scoreTD() {
        float newPoints = pointsPerTD;
        score += newPoints;
        return newPoints;
    }
    public float scoreINT() {
        float newPoints = pointsPerINT;
        score += newPoints;
        return newPoints;
    }

    public void reset() {
        score = 0;
        resetField();
    }

    public void resetField() {
        down = 1;
        // A fresh drive starts at yard 1 with the line to gain ten yards ahead.
        lineToMake = 11;
        lineOfScrim = 1;
    }

    public void nextDown() {
        down += 1;
    }

    /// <summary>
    /// Reaching or passing the line to gain resets to first down and sets a new target; from a line
    /// to gain of 11, a new scrimmage yard of 14 gives down 1, a new target of 24, and true.
    /// </summary>
    public bool setLineOfScrimmage(int newLOS) {
        lineOfScrim = newLOS;
        if (lineToMake <= newLOS) {
            down = 1;
            lineToMake = newLOS + 10;
            return true;
        } else {
            return false;
        }
    }
} //class FootballGameSession
