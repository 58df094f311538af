/*
 * Lists one sound for each row of the score summary, plus cleared and not-cleared markers and the
 * submit sound. Callers play them through the inherited AudioModel methods.
 */
using UnityEngine;

public class SummaryAudioModel : AudioModel {
	
	public AudioSource titleRow;
	public AudioSource baseScoreRow;
	public AudioSource bonusRow;
	public AudioSource timeRow;
	
	public AudioSource bubbleCleared;
	public AudioSource bubbleNotCleared;
	
	public AudioSource finalScoreRow;
	public AudioSource separatorRow;
	public AudioSource highScoreRowOld;
	public AudioSource highScoreRowNew;
	public AudioSource topWordRow;
	
	public AudioSource scoreSubmit;
}
