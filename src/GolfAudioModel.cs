/*
 * Lists the golf game's sources for club handling, ball flight, bounces, holes, level transitions,
 * scoring and game end. Several events come in a plain form and a streak form, and these fields
 * are passed to the inherited AudioModel methods.
 */
using UnityEngine;

public class GolfAudioModel : AudioModel
{	
	//	GAME
	public AudioSource buttonTapped;
	
	public AudioSource[] scoreStreaks;
	public AudioSource[] scoreBonuses;
	
	/// <summary>
	/// The three bounce arrays are split by size, and each one suits the random-pick Play overload.
	/// </summary>
	public AudioSource[] ballBouncedSM;
	public AudioSource[] ballBouncedMD;
	public AudioSource[] ballBouncedLG;
	public AudioSource ballShotStreak;
	public AudioSource[] ballShot;

	/// <summary>
	/// The array PlayMusic overload defaults animated to false, unlike the single-source overload.
	/// </summary>
	public AudioSource[] music;

	public AudioSource clubPull;
	public AudioSource clubAdjust;
	public AudioSource clubRelease;
	public AudioSource clubAimTightened;
	public AudioSource clubAimLoosened;
	public AudioSource tooCloseGroan;

	public AudioSource ballReadyFirst;
	public AudioSource ballReady;
	public AudioSource outOfBounds;
	public AudioSource ballInHoleOne;
	public AudioSource ballInHole;
	public AudioSource ballInFlight;
	public AudioSource ballRolling;

	public AudioSource ballInFlightStreak;
	public AudioSource ballRollingStreak; 

	public AudioSource levelTransitionStreak;
	public AudioSource levelTransition;

	public AudioSource lowerFlag;
	public AudioSource raiseTee;
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
}
