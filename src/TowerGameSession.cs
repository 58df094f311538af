/*
 * GameSession subclass whose reset sets the inherited score to zero.
 */
using UnityEngine;

public class TowerGameSession : GameSession
{
    public void setDefaultParams()
    {
    }

    public void reset()
    {
        score = 0f;
    }

}
