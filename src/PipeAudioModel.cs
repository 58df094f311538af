/*
 * Lists the pipe game's sources for shape handling, flow, fill, spill, goal bonuses, round intro,
 * the timer and game end, plus one delay setting. It adds no behavior; callers hand these fields
 * to the inherited AudioModel play, loop and music methods.
 */
using UnityEngine;

public class PipeAudioModel : AudioModel {
	
	//	GAME
	public AudioSource buttonTapped;
	public AudioSource buttonTappedFFWDGo;
	public AudioSource buttonTappedFFWDStop;
	
	public AudioSource[] music;
	
	public AudioSource flowBegins;
	public AudioSource flowPathClosed;
	
	public AudioSource cantPlace;
	
	public AudioSource[] shapeAppear;
	
	public AudioSource shapeFillGoal;
	
	public AudioSource[] shapeFill;
	
	public AudioSource enterBonusShape;
	
	public AudioSource[] shapeBonus;
	
	public AudioSource[] shapeSpill;
	
	public AudioSource[] shapeExplode;

	public AudioSource shapeDropped;
	
	public AudioSource shapePlaced;
	
	public AudioSource shapePlacedStart;

	public AudioSource shapePlacedEnd;

	public AudioSource shapePickup;

	/// <summary>
	/// As a single source, it suits PlayLoop, which does not restart the source while it is already
	/// playing, and StopLoop, which can fade it out before stopping it.
	/// </summary>
	public AudioSource shapeFillLoop;
	
	public AudioSource[] scoreStreaks;
	public AudioSource[] scoreBonuses;
	
	public AudioSource goalBonus;
	public AudioSource goalBonusFlipToCounter;
	public AudioSource goalBonusCashIn;
	public AudioSource goalBonusPerfectFit;
	/// <summary>
	/// Starts at 1; a value saved in the inspector replaces it.
	/// </summary>
	public float goalBonusCounterDelay = 1f;
	
	//	ROUND-INTRO-VC
	public AudioSource roundIntroShow;
	
	public AudioSource[] roundIntroLine; //	animates for ROUNDS and INTRO
	
	public AudioSource roundIntroHide;
	
	public AudioSource timesUp;
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
	
	//	TIMER
	public AudioSource[] timeStartingIn;
}
