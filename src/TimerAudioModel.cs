/*
 * Lists the countdown warning sounds and score-counting sources for the timer.
 */
using UnityEngine;

public class TimerAudioModel : AudioModel {
	
	public AudioSource timeWarnMinutes;
	public AudioSource timeWarnMinute1;
	public AudioSource timeWarn30s;
	public AudioSource timeWarn10s;
	
	public AudioSource scoreCountingLoop;
	public AudioSource[] scoreBonusToScore;
}
