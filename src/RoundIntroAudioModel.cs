/*
 * Lists the round-intro screen's sources for transitions, score counting, the round number, topic
 * titles and bonus titles, all played through the inherited AudioModel methods.
 */
using UnityEngine;

public class RoundIntroAudioModel : AudioModel {
	
	public AudioSource transitionFromGame;
	public AudioSource transitionToGame;
	public AudioSource scoreEntry;
	public AudioSource scoreCounting;
	
	public AudioSource roundSpin;
	public AudioSource roundNumber;

	public AudioSource topicShow;
	public AudioSource topicTitle;
	public AudioSource topicSubtitle;
	
	public AudioSource bonusTitle;
	public AudioSource bonusSubtitle;
}
