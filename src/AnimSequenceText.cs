/*
 * Shows each string in messages in turn in one Text label: it fades in, holds, fades out, then
 * pauses before the next string. Enabling restarts from the first message, and disabling stops the
 * sequence and clears the label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimSequenceText : MonoBehaviour
{
	public Text label;
	public float displayTime = 2f;
	public float delayTime = 1f;
	public float delayChar = 0.01f;
	public string[] messages;

	private void OnEnable()
	{
		reset();
		this.StartCoroutine(this.displayMessages());
	}

	private void OnDisable()
	{
		reset();
	}

	private void reset()
	{
		// This stops every coroutine on this behaviour, including running fades, so a restart
		// never overlaps an earlier pass.
		StopAllCoroutines();
		label.text = string.Empty;
	}

	IEnumerator displayMessages()
	{
		// hide
		this.label.Hide();
		
		// animate through messages
		for (int i=0;i < this.messages.Length;i++)
		{
			// set message
			this.label.text = this.messages[i];

			// in
			yield return Anims.fadeIn(label, 0.3f, 0f, Anims.Modes.EaseInOut);
			
			// delay
			float t = this.displayTime + this.messages[i].Length * delayChar; // some extra reading time
			// Hold time grows with message length. A 40-character message with displayTime 2 and
			// delayChar 0.01 holds for 2.4 seconds.
			yield return new WaitForSeconds(t);
			
			// out
			yield return Anims.fadeOut(label, 0.3f, 0f, Anims.Modes.EaseInOut);
			
			// delay
			yield return new WaitForSeconds(this.delayTime);
		}
	}
}
