/*
 * Holds the basketball game's sounds, music and haptic choices as public Unity fields, filled in
 * the inspector. It adds no behavior: callers pass these sources to the inherited AudioModel play,
 * loop and music methods, and the Impact values to TriggerImpact.
 */
using UnityEngine;

public class BasketballAudioModel : AudioModel {
	
	//	MUSIC
	public AudioSource music;
	
	//	GAME
	public AudioSource buttonTapped;
	
	public AudioSource timesUp;
	public AudioSource[] scoreStreaks;
	public AudioSource[] scoreBonuses;
	public AudioSource[] scoreCollectible;
	public AudioSource[] scoreCollectibleMultiplier;

	/// <summary>
	/// Each hit sound is an array, so it fits the inherited array overloads: Play(srcs) picks one
	/// entry at random, and Play(srcs, index) clamps the index, so index 5 on a 3-entry array plays
	/// entry 2.
	/// </summary>
	public AudioSource[] ballHitRim;
	public AudioSource[] ballHitBoundary;
	public AudioSource[] ballHitObstacle;
	public AudioSource[] ballHitBackboard;
	public AudioSource[] ballHitNet;
	public AudioSource[] ballHitSwish;
	
	public AudioSource[] crowdCheer;
	public AudioSource[] crowdBoo;

	public AudioSource aimStart;
	public AudioSource aimRelease;
	public AudioSource aimCancel;

	public AudioSource onFireStarted;
	public AudioSource onFireShoot;
	public AudioSource onFireLost;

	public AudioSource cameraMoved;
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
	
	// Haptics
	public Impact impactOnCollect;
	public Impact impactOnScore;
	public Impact impactOnLostBall;

	/// <summary>
	/// impactOnCollect, impactOnScore and impactOnLostBall have no initializer, so they start as
	/// Impact.Light, the enum's first member. Impact.None gives no haptic because TriggerImpact has
	/// no case for it.
	/// </summary>
	[HeaderAttribute("Haptic Impacts")]
	public Impact impactOnRim = Impact.None;
	public Impact impactOnSwish = Impact.Medium;
	public Impact impactOnBackboard = Impact.None;
	public Impact impactOnBoundary = Impact.None;
	public Impact impactOnObstacle = Impact.None;
	
}
