/*
 * Plays a staggered entrance and exit for a set of UI Text elements, then switches its own
 * GameObject off. Awake records each element's resting local position once. Each OnEnable starts
 * one of two coroutines, chosen by animDirDown. The coroutine fades and moves each element onto
 * its recorded spot one after another, waits, then fades and moves each away in the same order.
 * The horizontal variant slides in from moveOffset to the left and leaves toward the right. The
 * other variant travels between the parent's local origin and the resting spot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimSequenceLetters : MonoBehaviour
{
	public Text[] elems;
	
	public bool animDirDown;
	public float fadeTime = 0.3f;
	public float fadeOutDelay = 0.3f;
	
	public float moveOffset = 200f;
	public float moveTime = 1f;
	public float moveDelay = 0.025f;
	public Anims.Modes moveMode = Anims.Modes.Spring;
	
	public float moveOutDelay = 1f;
	public float moveOutTime = 0.6f;
	public Anims.Modes moveOutMode = Anims.Modes.EaseIn;
	public float outroDelay = 2f;
	
	/// <summary>
	/// These spots are captured once, before any animation. The exit phase leaves elements offset,
	/// so every later run must start from the stored spots rather than from where elements
	/// currently sit.
	/// </summary>
	private Vector3[] positions;
	
	private void Awake()
	{
		this.positions = new Vector3[this.elems.Length];
		
		for (int i=0;i < this.elems.Length;i++)
		{
			this.positions[i] = this.elems[i].transform.localPosition;
		}
	}

	private void OnEnable()
	{
		if (animDirDown)
		{
			this.StartCoroutine(this.animateDown());
		}
		else
		{
			this.StartCoroutine(this.animate());
		}
	}

	IEnumerator animate()
	{
		// hide elems
		int len = this.elems.Length;
		for (int i=0;i < len;i++)
		{
			this.elems[i].setAlpha(0f);
		}
		// The duration covers the last element's start plus its move. For example, 10 elements
		// with moveDelay 0.025 and moveTime 1 give 1.25 seconds.
		DeviceMonitor.highFPS(len * this.moveDelay + this.moveTime);
		
		// animate in
		for (int i=0;i < len;i++)
		{
			// get pos
			Vector3 itemPos = this.positions[i];
			
			// show
			this.StartCoroutine(Anims.fadeIn(this.elems[i], 0.3f, 0f, Anims.Modes.EaseInOut));
			
			// move in
			this.StartCoroutine(Anims.localMove(this.elems[i].transform, itemPos + new Vector3(-this.moveOffset, 0f, 0f), itemPos, this.moveTime, 0f, this.moveMode));
			
			// This wait creates the stagger. The fade and move coroutines run independently, so
			// the loop never waits for an element to finish.
			yield return new WaitForSeconds(this.moveDelay);
		}
		
		// slight delay
		yield return new WaitForSeconds(this.moveOutDelay);
		
		// The exit phase is sized the same way, using moveOutTime instead of moveTime.
		DeviceMonitor.highFPS(len * this.moveDelay + this.moveOutTime);
		
		// animate out
		for (int i=0;i < len;i++)
		{
			// get pos
			Vector3 itemPos = this.positions[i];
			
			// hide
			this.StartCoroutine(Anims.fadeOut(this.elems[i], this.fadeTime, this.fadeOutDelay, Anims.Modes.EaseInOut));
			
			// move out
			this.StartCoroutine(Anims.localMove(this.elems[i].transform, itemPos, itemPos + new Vector3(this.moveOffset, 0f, 0f), this.moveOutTime, 0f, this.moveOutMode));
			
			yield return new WaitForSeconds(this.moveDelay);
		}

		// last delay
		yield return new WaitForSeconds(this.outroDelay);

		// disable
		this.hide();
	}

	/// <summary>
	/// This mirrors animate, but each element travels between Vector3.zero in its parent's local
	/// space and its recorded position.
	/// </summary>
	IEnumerator animateDown()
	{
		// hide elems
		int len = this.elems.Length;
		for (int i=0;i < len;i++)
		{
			this.elems[i].setAlpha(0f);
		}
		DeviceMonitor.highFPS(len * this.moveDelay + this.moveTime);
		
		// animate in
		for (int i=0;i < len;i++)
		{
			// get pos
			Vector3 itemPos = this.positions[i];
			
			// show
			this.StartCoroutine(Anims.fadeIn(this.elems[i], 0.3f, 0f, Anims.Modes.EaseInOut));
			
			// move in
			this.StartCoroutine(Anims.localMove(this.elems[i].transform, Vector3.zero, itemPos, this.moveTime, 0f, this.moveMode));
			
			yield return new WaitForSeconds(this.moveDelay);
		}
		
		// slight delay
		yield return new WaitForSeconds(this.moveOutDelay);
		
		DeviceMonitor.highFPS(len * this.moveDelay + this.moveOutTime);
		
		// animate out
		for (int i=0;i < len;i++)
		{
			// get pos
			Vector3 itemPos = this.positions[i];
			
			// hide
			this.StartCoroutine(Anims.fadeOut(this.elems[i], this.fadeTime, this.fadeOutDelay, Anims.Modes.EaseInOut));
			
			// move out
			this.StartCoroutine(Anims.localMove(this.elems[i].transform, itemPos, Vector3.zero, this.moveOutTime, 0f, this.moveOutMode));
			
			yield return new WaitForSeconds(this.moveDelay);
		}

		// last delay
		yield return new WaitForSeconds(this.outroDelay);

		// disable
		this.hide();
	}
	
	private void hide()
	{
		// Switching the object off after the outro means that reactivating it runs OnEnable, which
		// replays the sequence.
		this.gameObject.Deactivate();
	}
}
