/*
 * Lists the tutorial screens' page, help and reveal sounds for the inherited play methods.
 */
using UnityEngine;

public class FTUEAudioModel : AudioModel {
	
	//	GAME
	public AudioSource pageChanged;
	public AudioSource helpShown;
	public AudioSource helpHide;
	public AudioSource revealIcon;
	public AudioSource revealName;
	public AudioSource revealText;
	public AudioSource revealButton;
}
