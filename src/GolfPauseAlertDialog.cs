/*
 * Shows the pause dialog's skip option only while at least one skip remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolfPauseAlertDialog : AlertDialog
{
	public GameObject skipOption;

	public void setSkips (int skips)
	{
		if (skips > 0) {
			skipOption.Activate ();
		} else {
			skipOption.Deactivate ();
		}
	}
}
