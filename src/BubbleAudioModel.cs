/*
 * Stores the bubble game's sources for cannon loading, firing, bouncing, popping, grid changes,
 * powerups, scoring, game end, music and the pregame sequence, plus a few numeric settings set in
 * the inspector. It holds no logic: each sound is played through the inherited AudioModel methods,
 * which apply the shared enable flags and volume.
 */
using UnityEngine;

public class BubbleAudioModel : AudioModel {
	
	//	GAME
	public AudioSource buttonTapped;
	
	public AudioSource loadCannonHopper;
	public AudioSource loadCannonSmall;
	public AudioSource loadCannonBig;
	/// <summary>
	/// An int setting stored alongside the cannon-loading sounds; this class only keeps its value.
	/// </summary>
	public int loadCannonBigNumber;
	
	public AudioSource fireBubble;
	public AudioSource fireBubbleBomb;
	public AudioSource fireBubbleBonus;
	public AudioSource fireBubbleIce;
	public AudioSource fireBubbleRainbow;
	
	public AudioSource bubbleBounceSide1;
	public AudioSource bubbleBounceSide2;
	public AudioSource bubbleBounceSide3;
	public AudioSource bubbleBounceTop;
	public AudioSource bubbleDrop;
	public AudioSource bubbleDropBonus;
	public AudioSource bubbleDropBomb;
	public AudioSource bubbleDropIce;
	public AudioSource bubbleDropRainbow;
	public AudioSource bubbleStop;
	
	/// <summary>
	/// The only array among the pop sounds. The inherited array Play overloads return false on an
	/// empty array, and otherwise choose one entry at random or at a clamped index.
	/// </summary>
	public AudioSource[] bubblePops;
	public AudioSource bubblePopBonus;
	public AudioSource bubblePopBomb;
	public AudioSource bubblePopIce;
	public AudioSource bubblePopRainbow;

	public AudioSource comboMeterPass;
	public AudioSource comboMeterFail;

	public AudioSource gridAddRow;
	public AudioSource gridFull;

	public AudioSource powerupBombExplode;
	public AudioSource powerupIceSpread;
	public AudioSource powerupRainbowChange;

	public AudioSource[] scoreStreaks;
	public AudioSource[] scoreBonuses;
	
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
	
	//	MUSIC
	public AudioSource musicBomb;
	/// <summary>
	/// Each music and pregame source is paired with a float delay field, edited next to it in the
	/// inspector.
	/// </summary>
	public float musicBombDelay;
	
	public AudioSource musicIce;
	public float musicIceDelay;
	
	public AudioSource musicRainbow;
	public float musicRainbowDelay;
	
	//	PREGAME
	public AudioSource pregameTitle;
	
	public AudioSource pregameSpin;
	
	public float pregameDelayBomb;
	public AudioSource pregameBomb;
	
	public float pregameDelayIce;
	public AudioSource pregameIce;
	
	public float pregameDelayRainbow;
	public AudioSource pregameRainbow;
	
	public AudioSource pregameShow;
	public AudioSource pregameHide;
}
