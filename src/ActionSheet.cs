using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Sheet that slides up from below while fading in, and reports the chosen option or a cancel to
/// its delegate.
/// </summary>
public class ActionSheet : MonoBehaviour
{
	public IActionSheetDelegate del;
	public float animSpeedIn = 0.6f;
	public float animSpeedOut = 0.3f;
	public CanvasGroup canvasGroup;
	public Transform dialogTransform;
	public GameObject buttonPrefab;
	public Text header;

	private bool shown;
	private Vector3? restPosition;
	
	//--------------------------------------------------------------------------

	void Awake()
	{
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
	}

	//--------------------------------------------------------------------------
	
	public void setup(string[] options)
	{
		// Clears every child except the header so a new set of options can be built. The options
		// array itself is not read here.
		foreach (Transform oldButton in transform)
		{
			if (oldButton.gameObject != header.gameObject)
			{
				GameObject.Destroy(oldButton.gameObject);
			}
		}
	}

	public void optionSelected(int index)
	{
		if (del != null)
		{
			del.actionSheetSelected(index);
		}
	}

	public void cancel()
	{
		if (del != null)
		{
			del.actionSheetCanceled();
		}
	}

	/// <summary>
	/// The delegate is replaced even when the sheet is already shown, so a repeat call can redirect
	/// callbacks.
	/// </summary>
	public void show(bool animated, IActionSheetDelegate delIn = null)
	{
		del = delIn;
		gameObject.SetActive(true);
		
		if (shown)
		{
			return;
		}
		shown = true;

		if (animated)
		{
			const float kOffset = -100f;
			// Stops a hide still running, whose end would deactivate the sheet just shown. Starts 100
			// units below the resting position, kept from the first show, and eases up into place.
			StopAllCoroutines();
			Vector3 end = (restPosition ??= dialogTransform.position);
			Vector3 start = end + new Vector3(0, kOffset, 0);
			StartCoroutine(Anims.interp(animSpeedIn, 0f, Anims.Modes.EaseOut, (pct) =>
				{
					if (canvasGroup != null)
					{
						canvasGroup.alpha = pct;
					}
					dialogTransform.position = Vector3.Lerp(start, end, pct);
				}));
		}
	}

	public void hide(bool animated)
	{
		if (!shown)
		{
			return;
		}
		// Cleared before the animation starts, so a show call during the hide runs a fresh
		// entrance.
		shown = false;
		
		if (animated)
		{
			const float kOffset = -100f;
			// Stops a show still running; the sheet slides down from where that show left it.
			StopAllCoroutines();
			Vector3 start = dialogTransform.position;
			Vector3 end = (restPosition ??= dialogTransform.position) + new Vector3(0, kOffset, 0);
			StartCoroutine(Anims.interp(animSpeedOut, 0f, Anims.Modes.EaseIn, (pct) =>
				{
					if (canvasGroup != null)
					{
						canvasGroup.alpha = 1f-pct;
					}
					dialogTransform.position = Vector3.Lerp(start, end, pct);
				},
				null,
				() =>
				{
					// Restores the resting position, where the sheet waits until it is shown again.
					dialogTransform.position = restPosition.Value;
					gameObject.SetActive(false);
				}));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
