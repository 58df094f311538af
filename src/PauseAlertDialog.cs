/*
 * Pause dialog whose title and body text depend on whether the game could pause and how many
 * timeouts remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseAlertDialog : AlertDialog
{
	public Text title;
	public Text bodyPaused;
	public Text bodyNoPause;

	public void setTimeouts(int timeouts, bool canPause)
	{
		if (canPause)
		{
			title.text = "Game Paused";

			if (bodyNoPause != null)
			{
				bodyNoPause.gameObject.Deactivate();
			}
			
			if (bodyPaused != null)
			{
				bodyPaused.gameObject.Activate();
				// Counts above 1 use the plural, 1 the singular and 0 a warning that the clock
				// keeps running; negative counts leave the body empty.
				if (timeouts > 1)
				{
					bodyPaused.text = "You have " + timeouts + " timeouts remaining.";
				}
				else if (timeouts > 0)
				{
					bodyPaused.text = "You have 1 timeout remaining.";
				}
				else if (timeouts == 0)
				{
					bodyPaused.text = "Zero timeouts remaining.\nThe clock will continue to run until the game ends.";
				}
				else
				{
					bodyPaused.text = string.Empty;
				}
			}
		}
		else
		{
			title.text = "Game NOT Paused";

			if (bodyNoPause != null)
			{
				bodyNoPause.gameObject.Activate();
			}
			
			if (bodyPaused != null)
			{
				bodyPaused.gameObject.Deactivate();
			}
		}
	}
}
