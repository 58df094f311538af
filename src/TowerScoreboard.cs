using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tower HUD: the game state's name and the clock.
/// </summary>
public class TowerScoreboard : MonoBehaviour
{
    public Text stateLabel;
    public Text gameClock;

    private int lastTime = -1;

    public void resetClock()
    {
        lastTime = -1;
        setTime(0f);
    }

    public void setState(string state)
    {
        stateLabel.text = state;
    }

    /// <summary>
    /// Shows gameTime in whole seconds as m:ss; the text changes only when the second does.
    /// </summary>
    public void setTime(float gameTime)
    {
        int timeInt = Mathf.Max(0, Mathf.FloorToInt(gameTime));
        if (timeInt != lastTime)
        {
            gameClock.text = Formatter.asGameTimeLookup(timeInt);
            lastTime = timeInt;
        }
    }
}
