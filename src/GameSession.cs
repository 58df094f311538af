/*
 * Holds one game's data: identifiers read from a JSON dictionary or set directly, a score and the
 * round length. One session is shared through the static ActiveGame property, and finishGame
 * reports the score through MultiplayerModel only while a match is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSession
{
    public float roundTime = 300;
    public float roundTimeDefault = 300;
	public string gameId = string.Empty;
    public string playerId = string.Empty;
    public string entryId = string.Empty;
    private static GameSession _activeGame;
    public static GameSession ActiveGame 
	{
		get{ return _activeGame; }
		set{ _activeGame = value; }
	}
	public static bool appInForeground = true;

	public float score;
	/// <summary>
	/// Captured once when the session is constructed, so later changes in match state are not
	/// reflected.
	/// </summary>
	public bool multiplayer = MultiplayerModel.IsMatchInProgress();

    public enum EndGameReason 
    {
        Unknown = -1,
        Timeout,
        NoMoves,
        Manual,
        Complete
    }    

    public void updateFromJson(Dictionary<string, object> data)
    {
        // Each field's current value is passed as the fallback, so a key absent from data leaves
        // it unchanged.
        gameId = Tools.parseJson<string>("game", data, gameId);
        playerId = Tools.parseJson<string>("player", data, playerId);
        entryId = Tools.parseJson<string>("entry", data, entryId);
    }

    public void addParam(string playerId, string entryId)
    {
        this.playerId = playerId;
        this.entryId = entryId;
    }

    public void finishGame()
    {
        if(MultiplayerModel.IsMatchInProgress())
        {
            MultiplayerModel.ReportScore(score);
        }        
    }

    public void undoScore(float prevScore)
    {
        score = prevScore;
    }

    public virtual void resetScore()
    {
        score = 0;
    }
}
