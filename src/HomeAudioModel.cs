/*
 * Lists the home screen's reveal, spin, button, music and time-of-day sources for the inherited
 * play methods.
 */
using UnityEngine;

public class HomeAudioModel : AudioModel {
	
	//	GAME
	public AudioSource bubbleReveal;

	public AudioSource cubeSpin;
	public AudioSource cubeSpinDone;
	
	public AudioSource buttonShow;
	public AudioSource buttonTap;

	public AudioSource music;
	
	public AudioSource timeOfDay;
	public AudioSource timeOfDayNight;
}
