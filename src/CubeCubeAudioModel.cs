/*
 * Lists the block-placing game's sound sources and music set, all assigned in the inspector and
 * played through the inherited AudioModel methods.
 */
using UnityEngine;

public class CubeCubeAudioModel : AudioModel
{	
	//	GAME
	public AudioSource buttonTapped;
	/// <summary>
	/// PlayMusic on this array picks an entry at random when there are several, uses the single
	/// entry when there is one, and returns false when it is empty.
	/// </summary>
	public AudioSource[] music;
	
	public AudioSource cantPlace;
	public AudioSource[] lineCleared;
	public AudioSource[] shapeAppear;
	public AudioSource[] shapeDropped;
	public AudioSource[] shapePlaced;
	public AudioSource shapePickup;
	public AudioSource[] scoreStreaks;
	public AudioSource[] scoreBonuses;
	public AudioSource timesUp;
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
}
