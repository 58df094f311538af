/*
 * Shows and hides a modal dialog with a fade plus a scale from 90% to full size, keeping an
 * optional second transform at the same scale as the dialog. On show it starts each ButtonFuse
 * found among its children, wiring each fuse to click the Button on its own object when it runs
 * out; on hide it stops them before fading. The shown flag turns repeated show or hide calls into
 * no-ops, though show reactivates the object first either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertDialog : MonoBehaviour
{
	public float animSpeed = 0.25f;
	/// <summary>
	/// Scale at the start of a show and at the end of a hide, so the dialog grows from 90% to 100%
	/// as it fades in.
	/// </summary>
	private float scale = 0.9f;

	public CanvasGroup canvasGroup;
	public Transform dialogTransform;
	public Transform secondaryTransform;

	private bool shown = false;

	//--------------------------------------------------------------------------

	void Awake()
	{
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
	}

	private void startFuses(float delay = 0f)
	{
		// Fuses are looked up on each call, so buttons added after setup are included; a fuse with
		// no Button on its object is skipped.
		ButtonFuse[] fuses = gameObject.GetComponentsInChildren<ButtonFuse>();
		if (fuses.Length > 0)
		{
			foreach (ButtonFuse fuse in fuses)
			{
				Button btn = fuse.gameObject.GetComponent<Button>();
				if (btn != null)
				{
					// btn is a fresh variable per iteration, so each fuse clicks its own button
					// and runs the same listeners a tap would.
					fuse.startFuse(delay, () => { btn.onClick.Invoke(); });
				}
			}
		}

	}

	private void stopFuses()
	{
		ButtonFuse[] fuses = gameObject.GetComponentsInChildren<ButtonFuse>();
		if (fuses.Length > 0)
		{
			foreach (ButtonFuse fuse in fuses)
			{
				fuse.stopFuse();
			}
		}

	}

	public void show(bool animated = true)
	{
		gameObject.SetActive(true);
		
		if (shown)
		{
			return;
		}
		shown = true;
		
		// Stops any running hide animation, which would otherwise deactivate the dialog after it
		// was shown.
		StopAllCoroutines();
		if (animated)
		{
			StartCoroutine(Tether.Anim.interp(animSpeed, 0f, Tether.Anim.Modes.EaseOut, (pct) =>
				{
					if (canvasGroup != null)
					{
						canvasGroup.alpha = pct;
					}
					dialogTransform.localScale = Vector3.one * Mathf.Lerp(scale, 1f, pct);
					if (secondaryTransform != null)
					{
						secondaryTransform.localScale = dialogTransform.localScale;
					}
				}));
		}
		else
		{
			// An unanimated show snaps straight to full opacity and size, replacing whatever
			// partial state an earlier hide left.
			canvasGroup.alpha = 1f;
			dialogTransform.localScale = Vector3.one;
			if (secondaryTransform != null)
			{
				secondaryTransform.localScale = dialogTransform.localScale;
			}
		}

		startFuses(0f);
	}

	public void hide(bool animated)
	{
		if (!shown)
		{
			return;
		}
		shown = false;

		// Fuses stop before the fade starts, so none can fire its click while the dialog is going
		// away.
		stopFuses();
		
		if (animated)
		{
			StartCoroutine(Tether.Anim.interp(animSpeed, 0f, Tether.Anim.Modes.EaseIn, (pct) =>
				{
					if (canvasGroup != null)
					{
						canvasGroup.alpha = 1f-pct;
					}
					dialogTransform.localScale = Vector3.one * Mathf.Lerp(1f, scale, pct);
					if (secondaryTransform != null)
					{
						secondaryTransform.localScale = dialogTransform.localScale;
					}
				},
				null,
				() =>
				{
					// After the fade the scale returns to 1, so the dialog is full size the next
					// time it is activated.
					dialogTransform.localScale = Vector3.one;
					if (secondaryTransform != null)
					{
						secondaryTransform.localScale = dialogTransform.localScale;
					}
					gameObject.SetActive(false);
				}));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
