/*
 * Holds only the button, music and game-end sources for this game, all played through the
 * inherited methods.
 */
using UnityEngine;

public class GunswingerAudioModel : AudioModel
{	
	//	GAME
	public AudioSource buttonTapped;
	public AudioSource[] music;
	
	//	GAME-DONE
	public AudioSource gameDoneTimeout;
	public AudioSource gameDoneNoMoves;
	public AudioSource gameDoneComplete;
	public AudioSource gameDoneManual;
}
